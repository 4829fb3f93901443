/*
 * Two locales, where XmlSerializer reads and writes the XmlEnum names "en-us" and "es" instead of
 * the member names.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PRIVARA.Common.UnityLocalization
{
    [Serializable]
    [DefaultValue(Locale.EnglishUS)]
    public enum Locale
    {
        [XmlEnum(Name = "en-us")]
        EnglishUS,
        [XmlEnum(Name = "es")]
        Spanish
    }
}
