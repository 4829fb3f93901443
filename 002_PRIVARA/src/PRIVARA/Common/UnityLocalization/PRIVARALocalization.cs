using System.Xml.Serialization;
using PRIVARA.Common.EventSystem;

namespace PRIVARA.Common.UnityLocalization
{
    /// <summary>
    /// The app's locale and its texts, through NGUI's Localization, whose language is the locale's
    /// XML name (en-us, es). The scene starts NGUI in the default locale's language.
    /// </summary>
    public static class PRIVARALocalization
    {
        private static Locale _locale = Locale.EnglishUS;

        /// <summary>
        /// Changing the locale loads its texts and posts a LocaleChangedEvent; setting the same
        /// locale again does nothing.
        /// </summary>
        public static Locale CurrentLocale
        {
            get { return _locale; }
            set
            {
                if (value == _locale)
                {
                    return;
                }

                var localeChangedEvent = new LocaleChangedEvent(_locale, value);
                _locale = value;
                Localization.language = LanguageName(value);
                EventRouter.PostEvent(localeChangedEvent);
            }
        }

        /// <summary>
        /// The text of the key in the current locale, or the key itself when it has none.
        /// </summary>
        public static string Localize(string key)
        {
            return Localization.Localize(key);
        }

        private static string LanguageName(Locale locale)
        {
            var xmlEnum = (XmlEnumAttribute)typeof(Locale).GetField(locale.ToString()).GetCustomAttributes(typeof(XmlEnumAttribute), false)[0];
            return xmlEnum.Name;
        }
    }
}
