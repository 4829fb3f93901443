/*
 * A state action that plays one sound by name through MinkusSound with a volume and delay, then
 * finishes in the same step.
 */
using UnityEngine;

namespace PRIVARA.PlayMaker.Actions.Audio
{
	[HutongGames.PlayMaker.ActionCategory (HutongGames.PlayMaker.ActionCategory.Audio)]
	[HutongGames.PlayMaker.Tooltip("Plays minkus sound")]
	public class PlayMinkusSoundAction : HutongGames.PlayMaker.FsmStateAction 
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip ("SFX audioID")]
		public HutongGames.PlayMaker.FsmString sfxName;
		public HutongGames.PlayMaker.FsmFloat delay;
		public HutongGames.PlayMaker.FsmFloat volume;
		
		public override void Reset()
		{
			// The defaults are no delay, full volume and no sound name.
			sfxName = null;
			delay = new HutongGames.PlayMaker.FsmFloat { UseVariable = false, Value = 0 };
			volume = new HutongGames.PlayMaker.FsmFloat { UseVariable = false, Value = 1f };
		}
		
		public override void OnEnter ()
		{
			// With no name the sound is skipped, yet Finish still runs.
			if(sfxName.Value != null)
			{
				MinkusSound.PlaySound(sfxName.Value, volume.Value, delay.Value);
			}
			
			base.Finish ();
		}
	}
}
