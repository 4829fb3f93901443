/*
 * Empty marker attribute deriving from Unity's PropertyAttribute, for placing on serialized
 * fields.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.LazyLoading
{
    public class LazyResourceAssetAttribute : PropertyAttribute
    {
    }
}
