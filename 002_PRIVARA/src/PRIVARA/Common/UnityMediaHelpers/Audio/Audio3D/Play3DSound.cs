using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.Audio3D
{
    /// <summary>
    /// <para>Simply plays audio item from attach point. By default plays it when attached object is enabled, destroys audio when attached object is disabled.</para> 
    /// <para>Can be changed to use Start instead of OnEnable as play trigger by switching function parameter between OnEnable and Start.</para>
    /// <para>Can also override default behaviours of disabling parented audio to be destroyed by using parentToObject parameter.</para>
    /// </summary>
    public class Play3DSound : MonoBehaviour
    {
        /// <summary>
        /// Determines which unity function will play our audio.
        /// </summary>
        public enum UnityFunction
        {
            /// <summary>
            /// Our audio will be played at start.
            /// </summary>
            Start,

            /// <summary>
            /// Our audio will be played when attached object is enabled.
            /// </summary>
            Enable
        }
     
        /// <summary>
        /// The audioitem to play.
        /// </summary>
        public string soundToPlay;

        /// <summary>
        /// If this bool is enabled, the sound will be attached to this transform and will be destroyed when this object is unloaded.
        /// </summary>
        public bool parentToObject;

        /// <summary>
        /// The attached audio object; it reads null once the object has gone back to its pool.
        /// </summary>
        private PoolableReference<AudioObject> _audioObject = new PoolableReference<AudioObject>();

        /// <summary>
        /// How much time it'll take before the audio is completely faded out before being stopped.
        /// </summary>
        public float fadeOutTime = 1;

        /// <summary>
        /// The unity function that triggers playback of audio.
        /// </summary>
        public UnityFunction onFunction = UnityFunction.Enable;

        /// <summary>
        /// Plays audio if it's supposed to be played at OnEnable.
        /// </summary>
        private void OnEnable()
        {
            // OnEnable runs before Start and again on every re-enable, so in Enable mode the sound
            // restarts each time the object is enabled.
            if (this.onFunction == UnityFunction.Enable)
            {
                this._audioObject.Set(this.PlayAudio(), true);
            }
        }

        /// <summary>
        /// Plays audio if it's supposed to be played at start.
        /// </summary>
        private void Start()
        {
            if (this.onFunction == UnityFunction.Start)
            {
                // Start runs once per component, so in Start mode the sound plays once even if the
                // object is disabled and enabled again.
                this._audioObject.Set(this.PlayAudio(), true);
            }
        }

        /// <summary>
        /// When object is destroyed and audio is parented, unparents the audio object and lets it stop by itself.
        /// If audio is not parented it just stops the audio.
        /// </summary>
        private void OnDestroy()
        {
            if (this.parentToObject && this._audioObject.Get() != null)
            {
                // The audio object is moved under the controller so it is not destroyed along with
                // this object's hierarchy.
                this._audioObject.Get().transform.parent = AudioController.Instance.transform;
            }

            this.StopAudio();
        }

        /// <summary>
        /// <para>When object is disabled and audio is parented, audio object is deleted. 
        /// When audio is parented and object is disabled, destroys audio without need for parenting. 
        /// If nothing is parented it just stops the audio.</para>
        /// </summary>
        private void OnDisable()
        {
            // Parented audio is destroyed at once, with no fade, since it lives inside this
            // object's hierarchy.
            if (this.parentToObject)
            {
                if (this._audioObject.Get() != null)
                {
                    Destroy(this._audioObject.Get().gameObject);
                }
            }
            else
            {
                this.StopAudio();
            }
        }
        
        /// <summary>
        /// Stops the audio.
        /// </summary>
        private void StopAudio()
        {
            // The playing check is done on this component's own audio object. The stop then fades
            // over fadeOutTime seconds.
            if (this._audioObject.Get() != null && this._audioObject.Get().IsPlaying())
            {
                this._audioObject.Get().Stop(this.fadeOutTime);
            }
        }

        /// <summary>
        /// Plays the audio.
        /// </summary>
        private AudioObject PlayAudio()
        {
            if (this.parentToObject)
            {
                // Passing the transform makes the sound follow this object. Passing only the
                // position plays it at a fixed point.
                return AudioController.Play(this.soundToPlay, this.transform);
            }
            else
            {
                return AudioController.Play(this.soundToPlay, this.transform.position);
            }
        }
    }
}
