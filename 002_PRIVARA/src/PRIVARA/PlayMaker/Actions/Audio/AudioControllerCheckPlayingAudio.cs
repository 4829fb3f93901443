/*
 * A PlayMaker state action that branches on whether an audio ID is playing. On entering the state
 * it checks the AudioController once and sends one of two events, so the FSM moves on at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace PRIVARA.PlayMaker.Actions.Audio
{
    [ActionCategory(ActionCategory.Audio)]
    [Tooltip("Checks if Audio is playing")]
    public class AudioControllerCheckPlayingAudio : FsmStateAction
    {
        [Tooltip("Audio name")]
        [RequiredField]
        public FsmString audioName;

        [Tooltip("The event when this audio is playing")]
        [RequiredField]
        public FsmEvent audioIsPlaying;

        [Tooltip("The event when this audio is not playing")]
        [RequiredField]
        public FsmEvent audioIsNotPlaying;

        public override void OnEnter()
        {
            // The check runs once, on entry, and does not follow later changes.
            if (AudioController.IsPlaying(audioName.Value))
            {
                Fsm.Event(audioIsPlaying);
            }
            else
            {
                Fsm.Event(audioIsNotPlaying);
            }
        }
    }
}
