using System.Collections;

using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.Audio3D
{
    /// <summary>
    /// Sound will be paused if attach point exceeds its MaxDistance. Will resume sound if AudioListener moves closer to sound than its MaxDistance. 
    /// AudioObject is required. 
    /// </summary>
    [RequireComponent(typeof(AudioObject))]
    public class PauseAudioRange : MonoBehaviour
    {
        /// <summary>
        /// The name of the method to check distance between audiolistener and sound.
        /// </summary>
        private const string CHECK_DISTANCE_METHOD = "CheckDistance";

        /// <summary>
        /// The audiolistener reference.
        /// </summary>
        private AudioListener _audioListener;

        /// <summary>
        /// The attached audioobject.
        /// </summary>
        private AudioObject _audioObject;

        /// <summary>
        /// How long the script has to wait between checks.
        /// </summary>
        public float updateRate = 0.8f;

        /// <summary>
        /// Register the Camera and start continuous checking coroutine.
        /// </summary>
        private void Start()
        {
            // The first listener found is used.
            this._audioListener = (AudioListener)FindObjectOfType(typeof(AudioListener));
            this._audioObject = this.GetComponent<AudioObject>();

            //the method used to check distance is a coroutine and not an update cycle
            this.StartCoroutine(this.CheckDistance());
        }

        /// <summary>
        /// Check distance with an update rate.
        /// </summary>
        private IEnumerator CheckDistance()
        {
            // The range is checked every updateRate seconds, so a sound can keep playing out of
            // range for up to that long. While the component is disabled the sound is left as
            // it is.
            while (true)
            {
                //check audiolistener
                if (this._audioListener == null || !this._audioListener.gameObject.activeInHierarchy)
                {
                    // The listener is looked up again when it was destroyed or deactivated, for
                    // example after a camera switch.
                    this._audioListener = (AudioListener)FindObjectOfType(typeof(AudioListener));
                }

                //if audio is playing and outside of audible distance, pause it
                if (this.enabled && this._audioListener != null && this._audioObject.IsPlaying() && Vector3.Distance(this._audioListener.transform.position, this.transform.position) > this.audio.maxDistance)
                {
                    // The sound is paused rather than stopped so that the IsPaused check below can
                    // pick it up again.
                    this._audioObject.Pause();
                }

                //if audio is paused and we are closer, resume it
                if (this.enabled && this._audioListener != null && this._audioObject.IsPaused() && Vector3.Distance(this._audioListener.transform.position, this.transform.position) < this.audio.maxDistance)
                {
                    // The comparisons are strict, so at exactly maxDistance the state is left as
                    // it is.
                    this._audioObject.Play();
                }

                //wait
                yield return new WaitForSeconds(this.updateRate);
            }
        }
    }
}
