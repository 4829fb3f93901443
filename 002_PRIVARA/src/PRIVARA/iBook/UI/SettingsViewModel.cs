using System;
using EZData;

namespace PRIVARA.iBook.UI
{
    /// <summary>
    /// Exposes properties for controlling sound and speech settings
    /// </summary>
    public class SettingsViewModel : Context
    {
        /// <summary>
        /// Each handler receives the new flag value; with no handler set the matching Enable method
        /// does nothing.
        /// </summary>
        public System.Action<bool> onSoundEnabled;
        public System.Action<bool> onSpeechEnabled;
        public System.Action<bool> onInteractionEnabled;
        public System.Action<bool> onBedtimeModeEnabled;

        /// <summary>
        /// Each flag starts at the default false until a binding or caller sets it.
        /// </summary>
        readonly Property<bool> _privateIsSoundEnabledProperty = new Property<bool>();

        /// <summary>
        /// Flag representing whether sound is enabled
        /// </summary>
        public Property<bool> IsSoundEnabledProperty { get { return this._privateIsSoundEnabledProperty; } }

        /// <summary>
        /// Get/Set whether sound is enabled. Calls into the Property
        /// <see cref="IsSoundEnabledProperty"/>
        /// </summary>
        public bool IsSoundEnabled { get { return IsSoundEnabledProperty.GetValue(); } set { IsSoundEnabledProperty.SetValue(value); } }

        readonly Property<bool> _privateIsSpeechEnabledProperty = new Property<bool>();

        /// <summary>
        /// Flag representing whether speech is enabled
        /// </summary>
        public Property<bool> IsSpeechEnabledProperty { get { return this._privateIsSpeechEnabledProperty; } }

        /// <summary>
        /// Get/Set whether speech is enabled/disabled. Calls into the Property
        /// <see cref="IsSpeechEnabledProperty"/>
        /// </summary>
        public bool IsSpeechEnabled { get { return IsSpeechEnabledProperty.GetValue(); } set { IsSpeechEnabledProperty.SetValue(value); } }

        readonly Property<bool> _privateIsInteractionEnabledProperty = new Property<bool>();

        /// <summary>
        /// Flag representing whether interaction is enabled
        /// </summary>
        public Property<bool> IsInteractionEnabledProperty { get { return _privateIsInteractionEnabledProperty; } }

        /// <summary>
        /// Get/Set whether interaction is enabled/disabled. Calls into the Property
        /// <see cref="IsInteractionEnabledProperty"/>
        /// </summary>
        public bool IsInteractionEnabled { get { return IsInteractionEnabledProperty.GetValue(); } set { IsInteractionEnabledProperty.SetValue(value); } }

        readonly Property<bool> _privateIsBedtimeModeEnabledProperty = new Property<bool>();

        /// <summary>
        /// Flag representing whether bedtime mode is enabled
        /// </summary>
        public Property<bool> IsBedtimeModeEnabledProperty { get { return this._privateIsBedtimeModeEnabledProperty; } }

        /// <summary>
        /// Get/Set whether bedtime mode is enabled/disabled. Calls into the Property
        /// <see cref="IsBedtimeModeEnabledProperty"/>
        /// </summary>
        public bool IsBedtimeModeEnabled { get { return IsBedtimeModeEnabledProperty.GetValue(); } set { IsBedtimeModeEnabledProperty.SetValue(value); } }

        /// <summary>
        /// Passes the value currently held by the property, so the binding must update
        /// IsSoundEnabled before this is called or the old value is sent.
        /// </summary>
        public void SoundEnable()
        {
            if (onSoundEnabled != null)
            {
                onSoundEnabled(IsSoundEnabled);
            }
        }

        /// <summary>
        /// Sends the current IsSpeechEnabled value; a null handler makes this a no-op.
        /// </summary>
        public void SpeechEnable()
        {
            if (onSpeechEnabled != null)
            {
                onSpeechEnabled(IsSpeechEnabled);
            }
        }

        /// <summary>
        /// Sends the current IsInteractionEnabled value; a null handler makes this a no-op.
        /// </summary>
        public void InteractionEnable()
        {
            if (onInteractionEnabled != null)
            {
                onInteractionEnabled(IsInteractionEnabled);
            }
        }

        /// <summary>
        /// Sends the current IsBedtimeModeEnabled value; a null handler makes this a no-op.
        /// </summary>
        public void BedtimeModeEnable()
        {
            if (onBedtimeModeEnabled != null)
            {
                onBedtimeModeEnabled(IsBedtimeModeEnabled);
            }
        }

    }
}
