/*
 * A PlayMaker action that plays a sound while a float stays at or above a threshold. OnUpdate uses
 * a flag as a two-state switch. When idle, it starts the sound once the value reaches the minimum.
 * When playing, it stops the sound with a half-second fade once the value drops below. OnExit
 * clears the flag and stops the sound.
 */
using UnityEngine;

namespace PRIVARA.iBook.MiniGames
{
    [HutongGames.PlayMaker.ActionCategory("MiniGames")]
    public class PlaySoundOnVariableMagnitude : HutongGames.PlayMaker.FsmStateAction
    {
        [HutongGames.PlayMaker.RequiredField]
        public HutongGames.PlayMaker.FsmFloat variableToCheck;
        public HutongGames.PlayMaker.FsmFloat minimumValue;
        public HutongGames.PlayMaker.FsmString soundToPlay;

        private const float FADEOUT_TIME = 0.5f;
        /// <summary>
        /// Set when this action started the sound, so Play is not called again every frame.
        /// </summary>
        private bool _isSoundPlaying;

        public override void OnUpdate()
        {
            if (!_isSoundPlaying)
            {
                // Example: with a minimum of 0.5, a value of 0.7 starts the sound and a later 0.3
                // stops it.
                if (variableToCheck.Value >= minimumValue.Value)
                {
                    AudioController.Play(soundToPlay.Value);
                    _isSoundPlaying = true;
                }
            }
            else
            {
                if (AudioController.IsPlaying(soundToPlay.Value))
                {
                    if (variableToCheck.Value < minimumValue.Value)
                    {
                        AudioController.Stop(soundToPlay.Value, FADEOUT_TIME);
                        _isSoundPlaying = false;
                    }
                }
            }
        }

        public override void OnExit()
        {
            // Clearing the flag lets the sound play again the next time the state is entered.
            _isSoundPlaying = false;

            if (AudioController.IsPlaying(soundToPlay.Value))
            {
                AudioController.Stop(soundToPlay.Value, FADEOUT_TIME);
            }
        }
    }
}
