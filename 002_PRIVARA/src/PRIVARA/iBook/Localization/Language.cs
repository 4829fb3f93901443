/*
 * Five languages numbered from English (0) to Italian (4).
 */
using System.Xml.Serialization;

namespace PRIVARA.iBook.Localization
{
    public enum Language
    {
        English,
        Spanish,
        German,
        French,
        Italian
    }
}
