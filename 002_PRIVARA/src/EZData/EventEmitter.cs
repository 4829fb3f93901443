/*
 * Declares a parameterless Command delegate and an IBinding contract with a context-change
 * callback and a list of referenced path strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace EZData
{
    public delegate void Command();

    public interface IBinding
    {
        void OnContextChange();

        IList<string> ReferencedPaths { get; }
    }
}
