/*
 * Binds the settings screen's speech, sound, interaction and bedtime toggles to the current
 * reader's stored settings. Start picks one of two setups. In the debug test setup, the toggles
 * only flip view-model flags. In the normal setup, the flags are reloaded from the reader whenever
 * the UI object is enabled. The OnChange hooks on the three flag properties then write each change
 * to the reader settings, the audio helper, a posted toggle event and a BI report.
 */
using UnityEngine;
using PRIVARA.Common.BI;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.UnityUISystem.Core;

namespace PRIVARA.iBook.UI
{
    public class SettingsView : UIView<SettingsViewModel>
    {
        /// <summary>
        /// Honoured only in a debug build; in any other build Start takes the normal setup.
        /// </summary>
        public bool isTestEnabled = false;

        protected override void Start()
        {
            base.Start();

            if (isTestEnabled && Debug.isDebugBuild)
            {
                // In the test setup no OnChange hooks are attached, so toggling here never reaches
                // the reader settings, audio or BI.
                ViewModel.IsSpeechEnabled = true;
                ViewModel.IsSoundEnabled = true;
                ViewModel.IsInteractionEnabled = true;

                ViewModel.onSpeechEnabled += (isEnabled) => { ViewModel.IsSpeechEnabled = !isEnabled; };
                ViewModel.onSoundEnabled += (isEnabled) => { ViewModel.IsSoundEnabled = !isEnabled; };
                ViewModel.onInteractionEnabled += (isEnabled) => { ViewModel.IsInteractionEnabled = !isEnabled; };
                // Unlike the normal setup, the test bedtime callback sets the three flags to the
                // value it receives, not to its inverse.
                ViewModel.onBedtimeModeEnabled += (isEnabled) =>
                {
                    ViewModel.IsSpeechEnabled = isEnabled;
                    ViewModel.IsSoundEnabled = isEnabled;
                    ViewModel.IsInteractionEnabled = isEnabled;
                };
            }
            else
            {
                // Reloads the flags from the current reader's settings every time the UI object is
                // enabled, so the screen shows the stored values.
                UIObject.OnUISystemObjectEnabled += obj => { UpdateVisualStatus(); };

                // Each toggle callback stores the inverse of the value it receives.
                ViewModel.onSpeechEnabled += (isEnabled) =>
                {
                    ViewModel.IsSpeechEnabled = !isEnabled;
                };

                ViewModel.onSoundEnabled += (isEnabled) =>
                {
                    ViewModel.IsSoundEnabled = !isEnabled;
                };

                ViewModel.onInteractionEnabled += (isEnabled) =>
                {
                    ViewModel.IsInteractionEnabled = !isEnabled;
                };

                ViewModel.onBedtimeModeEnabled += (isEnabled) =>
                {
                    // Inverts before calling SetBedtimeMode: a callback value of true gives
                    // SetBedtimeMode(false), which turns all three flags back on.
                    SetBedtimeMode(!isEnabled);
                };

                ViewModel.IsSoundEnabledProperty.OnChange += UpdateSound;
                ViewModel.IsSpeechEnabledProperty.OnChange += UpdateSpeech;
                ViewModel.IsInteractionEnabledProperty.OnChange += UpdateInteraction;
            }
        }

        private void UpdateVisualStatus()
        {
            ViewModel.IsSpeechEnabled = ReaderManager.CurrentReader.Settings.NarrationOn;
            ViewModel.IsSoundEnabled = ReaderManager.CurrentReader.Settings.MusicOn;
            ViewModel.IsInteractionEnabled = ReaderManager.CurrentReader.Settings.InteractionOn;
            RefreshBedtimeModeProperty();
        }

        /// <summary>
        /// Performs the same reload as UpdateVisualStatus, then calls the three push methods
        /// directly so reader settings, audio, toggle events and BI receive the current values.
        /// </summary>
        public void UpdateSettings()
        {
            ViewModel.IsSpeechEnabled = ReaderManager.CurrentReader.Settings.NarrationOn;
            ViewModel.IsSoundEnabled = ReaderManager.CurrentReader.Settings.MusicOn;
            ViewModel.IsInteractionEnabled = ReaderManager.CurrentReader.Settings.InteractionOn;
            RefreshBedtimeModeProperty();

            UpdateSound();
            UpdateSpeech();
            UpdateInteraction();
        }

        /// <summary>
        /// Order: reader setting, audio helper, SoundToggledEvent, then a BI report with the loaded
        /// level name and reader id.
        /// </summary>
        private void UpdateSound()
        {
            bool isEnabled = ViewModel.IsSoundEnabled;
            ReaderManager.CurrentReader.Settings.MusicOn = isEnabled;
            AudioSettingsHelper.UpdateSound(isEnabled);
            this.PostEvent(new SoundToggledEvent(isEnabled));

            TRCBI.SendSoundModeChanged(Application.loadedLevelName, isEnabled, ReaderManager.CurrentReader.ReaderId);
        }

        private void UpdateSpeech()
        {
            var isEnabled = ViewModel.IsSpeechEnabled;
            ReaderManager.CurrentReader.Settings.NarrationOn = isEnabled;
            AudioSettingsHelper.UpdateSpeech(isEnabled);
            this.PostEvent(new NarrationToggledEvent(isEnabled));
            TRCBI.SendReadToMeModeChanged(Application.loadedLevelName, isEnabled, ReaderManager.CurrentReader.ReaderId);
        }

        /// <summary>
        /// Unlike sound and speech, interaction makes no audio call and posts no event; only the
        /// reader setting and a BI report change.
        /// </summary>
        private void UpdateInteraction()
        {
            var isEnabled = ViewModel.IsInteractionEnabled;
            ReaderManager.CurrentReader.Settings.InteractionOn = isEnabled;
            TRCBI.SendInteractionModeChanged(ReaderManager.CurrentReader.ReaderId, isEnabled);
        }

        /// <summary>
        /// Bedtime mode is derived: it counts as on exactly when narration, music and interaction
        /// are all off. SetBedtimeMode runs only when the derived value is on and differs from the
        /// stored one.
        /// </summary>
        void RefreshBedtimeModeProperty()
        {
            var isBedtimeModeEnabledik = ViewModel.IsSpeechEnabled == false && ViewModel.IsSoundEnabled == false && ViewModel.IsInteractionEnabled == false;
            if (isBedtimeModeEnabledik != ViewModel.IsBedtimeModeEnabled)
            {
                ViewModel.IsBedtimeModeEnabled = isBedtimeModeEnabledik;
                if (isBedtimeModeEnabledik)
                {
                    // Example: narration, music and interaction are all stored off and the flag is
                    // stored false. The flag becomes true, and SetBedtimeMode(true) writes false
                    // to the three flags again and sends the bedtime BI report.
                    SetBedtimeMode(isBedtimeModeEnabledik);
                }
            }
        }

        /// <summary>
        /// In the normal setup, the three flag writes go through the properties that carry the
        /// OnChange hooks attached in Start.
        /// </summary>
        void SetBedtimeMode(bool enabled)
        {
            ViewModel.IsBedtimeModeEnabled = enabled;
            ViewModel.IsSpeechEnabled = !enabled;
            ViewModel.IsSoundEnabled = !enabled;
            ViewModel.IsInteractionEnabled = !enabled;
            TRCBI.SendBedtimeStoryModeChanged(Application.loadedLevelName, enabled, ReaderManager.CurrentReader.ReaderId);
        }

    }
}
