/*
 * A PlayMaker action that, while its state runs, fades every captured instance of a named sound.
 * When variableToCheck reaches minimumValue, the instances fade up to the item volume times
 * volumeMultiplier. When it falls below, they fade back to the item volume. OnEnter captures the
 * instances and the base volume, and both OnUpdate and OnExit fade between those values. Instances
 * that start after OnEnter are not affected.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

namespace PRIVARA.iBook.MiniGames
{
    [ActionCategory("MiniGames")]
    public class RaiseVolumeOnVariableMagnitude : FsmStateAction
    {
        [RequiredField]
        public FsmFloat variableToCheck;
        public FsmFloat minimumValue;
        public FsmFloat volumeMultiplier;
        public FsmString soundName;
        public FsmFloat fadeTime;

        /// <summary>
        /// A latch that makes a fade start only when the value crosses the threshold, not again on
        /// every frame.
        /// </summary>
        private bool _volumeIsRaised;
        private AudioObject[] _audioObjects;
        private float _originalVolume;

        public override void OnEnter()
        {
            _audioObjects = AudioController.GetPlayingAudioObjects(soundName.Value);

            if(_audioObjects.Length < 1)
            {
                Debug.LogWarning(String.Format("RaiseVolumeOnVariableMagnitude: Sound with name {0} is not playing.", soundName.Value));
                // We want to exit the state because there are no desired audio objects
                OnExit();
            }

            // The restore target is the audio item's Volume. For example, a Volume of 0.5 with a
            // multiplier of 2 raises the sound to 1.0.
            _originalVolume = AudioController.GetAudioItem(soundName.Value).Volume;
        }

        public override void OnUpdate()
        {
            if(AudioController.IsPlaying(soundName.Value))
            {
                if(_volumeIsRaised == false)
                {
                    // The comparison is >=, so a value equal to the minimum counts: with a
                    // minimumValue of 5, a value of 5 raises the volume.
                    if(variableToCheck.Value >= minimumValue.Value)
                    {
                        foreach (AudioObject audioObject in _audioObjects)
                        {
                            AudioMixManager.FadeAudioObject(audioObject, _originalVolume * volumeMultiplier.Value, fadeTime.Value, false);
                        }

                        _volumeIsRaised = true;
                    }
                }
                else if(_volumeIsRaised && variableToCheck.Value < minimumValue.Value)
                {
                    foreach (AudioObject audioObject in _audioObjects)
                    {
                            AudioMixManager.FadeAudioObject(audioObject, _originalVolume, fadeTime.Value, false);
                    }

                    _volumeIsRaised = false;
                }
            }
        }

        /// <summary>
        /// Clearing the latch means a re-entered state starts in the lowered condition. The fade
        /// back runs only while the sound is still playing.
        /// </summary>
        public override void OnExit()
        {
            _volumeIsRaised = false;

            if(AudioController.IsPlaying(soundName.Value))
            {
                foreach (AudioObject audioObject in _audioObjects)
                {
                    AudioMixManager.FadeAudioObject(audioObject, _originalVolume, fadeTime.Value, false);
                }
            }
        }
    }
}
