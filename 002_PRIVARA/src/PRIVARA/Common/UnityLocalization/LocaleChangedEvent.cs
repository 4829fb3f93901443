/*
 * Holds the locale in force before a change and the locale that replaced it, as a BaseEvent; both
 * are public fields that handlers read directly.
 */
using PRIVARA.Common.EventSystem.Events;

namespace PRIVARA.Common.UnityLocalization
{
    /// <summary>
    /// Posted by PRIVARALocalization when the locale changes.
    /// </summary>
    public class LocaleChangedEvent : BaseEvent
    {
        public Locale oldLocale;
        public Locale newLocale;

        public LocaleChangedEvent(Locale oldLocale, Locale newLocale) : base()
        {
            this.oldLocale = oldLocale;
            this.newLocale = newLocale;
        }

        public override string ToString()
        {
            // Locale is an enum, so this prints member names such as EnglishUS, not the XML
            // language names given to NGUI.
            return string.Format("LocaleChangedEvent({0}, {1})", oldLocale, newLocale);
        }
    }
}
