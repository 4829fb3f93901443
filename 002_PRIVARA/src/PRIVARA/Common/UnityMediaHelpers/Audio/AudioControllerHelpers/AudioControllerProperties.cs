using System.Collections.Generic;

using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
    /// <summary>
    /// Used internally to make the properties on AudioController more serializable.
    /// </summary>
    [System.Serializable]
    internal class AudioControllerProperties
    {
        /// <summary>
        /// If audio is disabled, audio controller wont play or enqueue any audio.
        /// </summary>
        [SerializeField]
        private bool _audioDisabled = false;

        /// <summary>
        /// Gets or sets a value indicating whether audio is disabled.
        /// </summary>
        /// <value><c>true</c> if audio disabled; otherwise, <c>false</c>.</value>
        public bool AudioDisabled
        {
            // SerializeField lets Unity save the private field while access goes through this
            // property.
            get
            {
                return this._audioDisabled;
            }

            set
            {
                this._audioDisabled = value;
            }
        }

        /// <summary>
        /// The master volume.
        /// </summary>
        [SerializeField]
        private float _volume = 1f;

        /// <summary>
        /// Gets and sets the volume.
        /// </summary>
        public float Volume
        {
            // The master volume is stored as given. This property enforces no range.
            get
            {
                return this._volume;
            }
            set
            {
                // Changing this field alone does not touch audio objects already playing.
                // ApplyVolumeChange is what pushes volume to them.
                this._volume = value;
            }
        }

        /// <summary>
        /// Determines if audio objects in the scene are pooled for reuse.
        /// </summary>
        public bool usePooledAudioObjects = true;

        /// <summary>
        /// Keeps Audio Manager in the same gameObject instance even when levels are changed.
        /// </summary>
        public bool isPersistent = true;

        /// <summary>
        /// Allow playing audio clips with 0 volume.
        /// </summary>
        public bool playWithZeroVolume = true;

        /// <summary>
        /// This dictionary is used to keep track of all audio items, to instantly find them when someone plays audio.
        /// </summary>
        public Dictionary<string, AudioItem> audioItems;

        /// <summary>
        /// This object is played when no prefab is specified on a category classes.
        /// </summary>
        public GameObject audioObjectPrefab;
    }
}
