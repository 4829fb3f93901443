using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// The action finishes straight away without reading isPause, so it has no effect on audio.
	/// </summary>
	[ActionCategory(ActionCategory.Audio)]
	[Tooltip("Pauses or resumes the PRIVARA Aduio")]
	public class PRIVARAPauseAudio : FsmStateAction
	{
		
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmBool  isPause;
		
		public override void OnEnter()
		{
			Finish();
		}
	}
}
