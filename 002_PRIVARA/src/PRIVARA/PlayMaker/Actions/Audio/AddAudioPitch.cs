/*
 * Raises the pitch of every currently playing audio object registered under a given name. It does
 * this by handing each one to the AudioPitchFade singleton with a target of its current pitch plus
 * pitchAddition, reached over timeInSeconds. The action finishes in the same frame the fades are
 * requested.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.PitchAlteration;

namespace PRIVARA.PlayMaker.Actions.Audio
{
    /// <summary>
    /// Add a number of semitones to current audio pitch.0.5 default pitch value (Change it if needed).
    /// </summary>
    [ActionCategory(ActionCategory.Audio)]
    [Tooltip("Adds a number of semitones to current audio")]
    public class AddAudioPitch : FsmStateAction
    {
        private const float FADE_OUT_TIME = 3.0f;

        [RequiredField]
        [Tooltip("audioID for the audio")]
        public FsmString audioName;

        public FsmFloat pitchAddition;

        public FsmFloat timeInSeconds;

        public override void Reset()
        {
            audioName = null;
            // Editor defaults are a fixed addition of 0.5 and 10 seconds, neither bound to an FSM
            // variable.
            pitchAddition = new FsmFloat() {UseVariable = false, Value = 0.5f};
            timeInSeconds = new FsmFloat() {UseVariable = false, Value = 10.0f };
        }

        public override void OnEnter()
        {
            // If no name is set, nothing is pitched, but the action still finishes.
            if (audioName.Value != null)
            {
                IEnumerable<AudioObject> playingObjects = AudioController.GetPlayingAudioObjects(audioName.Value);
                foreach (AudioObject ao in playingObjects)
                {
                    // The target is computed from the pitch at entry. A source at pitch 1.0 with
                    // an addition of 0.5 aims for 1.5, and one already at 1.2 aims for 1.7.
                    AudioPitchFade.Instance.PitchAudio(
                        ao.audio, 
                        timeInSeconds.Value, 
                        pitchAddition.Value + ao.audio.pitch,
                        false);
                }
            }
            // Finish is reached right after the fade requests are made.
            Finish();
        }
    }
}
