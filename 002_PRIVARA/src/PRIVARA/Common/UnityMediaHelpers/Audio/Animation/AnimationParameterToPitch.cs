using System.Collections;

using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.Animation
{
    /// <summary>
    /// Changes the pitch of the attached audio object according to an animator parameter.
    /// </summary>
    [RequireComponent(typeof(AudioObject))]
    public class AnimationParameterToPitch : MonoBehaviour
    {
        /// <summary>
        /// The update time.
        /// </summary>
        private const float UPDATE_TIME = 0.3f;

        /// <summary>
        /// The name of the parameter to take the values from.
        /// </summary>
        public string parameterName;

        /// <summary>
        /// The pitch multiplier.
        /// </summary>
        public float multiplier;

        /// <summary>
        /// The pitch fade time.
        /// </summary>
        public float fadeTime;

        /// <summary>
        /// The original pitch.
        /// </summary>
        private float _originalPitch;

        /// <summary>
        /// The attached audio object.
        /// </summary>
        private AudioObject _audioObject;
        
        /// <summary>
        /// The animator.
        /// </summary>
        private Animator _animator;

        /// <summary>
        /// Start this instance.
        /// </summary>
        private void Start()
        {
            // The pitch read here is the fixed base, so each new pitch is an offset from it rather
            // than from the last pitch.
            this._originalPitch = this.audio.pitch;
            // The animator is read from the parent, so this audio object must sit directly under
            // the animated object.
            this._animator = this.transform.parent.gameObject.GetComponent<Animator>();
            this._audioObject = this.GetComponent<AudioObject>();

            if (this._animator == null)
            {
                Debug.LogWarning("AnimationParameterToPitch has to be used on an audio object attached to an animator");
                Destroy(this);
            }

            this.StartCoroutine(this.ChangePitchWithParameterCoroutine());
        }
        
        /// <summary>
        /// Changes the pitch with parameter coroutine.
        /// </summary>
        /// <returns>The <see cref="IEnumerator"/>.</returns>
        private IEnumerator ChangePitchWithParameterCoroutine()
        {
            // The loop outlives a disable, because Start runs only once; the pitch follows the
            // parameter only while the component is enabled.
            while (true)
            {
                if (this.enabled && this._animator != null)
                {
                    // The absolute value lets negative parameter values raise pitch as much as
                    // positive ones. With an original pitch of 1, a parameter of -2 and a
                    // multiplier of 0.1, the pitch becomes 1.2.
                    float newPitch = this._originalPitch + (Mathf.Abs(this._animator.GetFloat(this.parameterName)) * this.multiplier);
                    // The fade is skipped when the pitch already matches.
                    if (newPitch != this.audio.pitch)
                    {
                        AudioMixManager.ChangeAudioObjectPitch(this._audioObject, this.fadeTime, newPitch, false);
                    }
                }

                // The parameter is sampled every 0.3 seconds rather than every frame, and fadeTime
                // smooths the steps between samples.
                yield return new WaitForSeconds(UPDATE_TIME);
            }
        }
    }
}
