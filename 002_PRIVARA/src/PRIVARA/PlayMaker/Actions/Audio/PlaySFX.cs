/*
 * A state action that plays a named sound through AudioController with the given volume and delay,
 * finishing immediately rather than waiting for the sound.
 */
using UnityEngine;

namespace PRIVARA.PlayMaker.Actions.Audio
{
	[HutongGames.PlayMaker.ActionCategory (HutongGames.PlayMaker.ActionCategory.Audio)]
	[HutongGames.PlayMaker.Tooltip ("Plays the SFX using the AudioController system.")]
	public class PlaySFX : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip ("SFX audioID")]
		public HutongGames.PlayMaker.FsmString sfxName;
		public HutongGames.PlayMaker.FsmFloat delay;
		public HutongGames.PlayMaker.FsmFloat volume;

		public override void Reset()
		{
			// Reset leaves the name empty, with a zero delay and a volume of 1.
			sfxName = null;
			delay = new HutongGames.PlayMaker.FsmFloat { UseVariable = false, Value = 0 };
			volume = new HutongGames.PlayMaker.FsmFloat { UseVariable = false, Value = 1f };
		}

		public override void OnEnter ()
		{
			// A null name skips playback, and the action finishes either way.
			if(sfxName.Value != null)
			{
				AudioController.Play(sfxName.Value, volume.Value, delay.Value);
			}
			
			base.Finish ();
		}
	}
}
