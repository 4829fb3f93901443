/*
 * Sets Unity's global AudioListener pause flag from an FSM bool on entry, so true pauses audio and
 * false resumes it, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Audio)]
	[Tooltip("Pauses or resumes the PRIVARA Aduio")]
	public class PRIVARAPauseAudio : FsmStateAction
	{
		
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmBool  isPause;
		
		public override void OnEnter()
		{
			AudioListener.pause = isPause.Value;
			Finish();
		}
	}
}
