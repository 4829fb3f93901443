/*
 * A PlayMaker state action checks a float variable against two thresholds on every update. At or
 * above thresholdUp, it plays the paired sound on the animated object for each listed animation
 * that is enabled and whose sound is not already playing. Any earlier sound is first faded to zero
 * over half a second. Below thresholdDown, the current sound is faded instead.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

namespace PRIVARA.iBook.MiniGames
{
    [ActionCategory("MiniGames")]
    public class PlaySoundOnVariableMagnitudeAnimation : FsmStateAction
    {
        private const float FADEOUT_TIME = 0.5f;

        [RequiredField]
        public GameObject animatedGameObject;
        
        [RequiredField]
        public FsmFloat variableToCheck;
        
        public FsmFloat thresholdUp;
        
        public FsmFloat thresholdDown;
        
        public AnimationSound[] animationSounds;

        /// <summary>
        /// Only the most recently started sound is kept here, so it is the only one a later fade
        /// can reach.
        /// </summary>
        private AudioObject _audioObject;

        public override void OnUpdate()
        {
            if (variableToCheck.Value >= thresholdUp.Value)
            {
                for (int i = 0; i < animationSounds.Length; i++)
                {
                    if (animatedGameObject.animation[animationSounds[i].animationName].enabled &&
                        !AudioController.IsPlaying(animationSounds[i].soundName))
                    {
                        if (_audioObject != null)
                        {
                            AudioMixManager.FadeAudioObject(_audioObject, 0f, FADEOUT_TIME, true);
                        }

                        _audioObject = AudioController.Play(animationSounds[i].soundName, animatedGameObject.transform);
                    }
                }
            }
            else if (variableToCheck.Value < thresholdDown.Value && _audioObject != null)
            {
                // Values between the two thresholds change nothing. The field is not cleared, so
                // this fade is requested again on each update while the value stays low.
                AudioMixManager.FadeAudioObject(_audioObject, 0f, FADEOUT_TIME, true);
            }
        }
    }
}
