/*
 * While enabled, listens for locale-change events and broadcasts the OnLocalize message through
 * UIRoot only when the locale actually changed.
 */
using UnityEngine;

using PRIVARA.Common.EventSystem;
using PRIVARA.Common.UnityLocalization;

namespace PRIVARA.Common.UnityUISystem.Core
{
    public class UILocaleChanged : MonoBehaviour
    {
        /// <summary>
        /// Subscribing here and removing in OnDisable keeps a disabled or destroyed component off
        /// the listener list.
        /// </summary>
        void OnEnable()
        {
            this.AddListener<LocaleChangedEvent>(OnLocaledChanged);
        }

        void OnDisable()
        {
            this.RemoveListener<LocaleChangedEvent>(OnLocaledChanged);
        }

        private void OnLocaledChanged(object sender, EventSystem.Events.BaseEvent baseEvent)
        {
            LocaleChangedEvent localeChangedEvent = baseEvent as LocaleChangedEvent;
            if (localeChangedEvent == null) return;

            // An event whose new locale equals the old one triggers no broadcast.
            if (localeChangedEvent.newLocale != localeChangedEvent.oldLocale)
            {
                UIRoot.Broadcast("OnLocalize");
            }
        }
    }
}
