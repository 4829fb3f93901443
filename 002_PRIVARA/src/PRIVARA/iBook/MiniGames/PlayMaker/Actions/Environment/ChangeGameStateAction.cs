/*
 * Pauses or resumes game time on entry by setting Time.timeScale to 0 when SetPaused is true and
 * to 1 otherwise, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.iBook;

namespace PRIVARA.iBook.MiniGames.PlayMaker.Actions.Environment
{
	[ActionCategory("Environment")]
	[Tooltip("Pauses or un-pauses the game")]
	public class ChangeGameStateAction : FsmStateAction {

		[Tooltip("If set to true, the game will pause. If set to false the game will un-pause")]
		public FsmBool SetPaused;

		public override void OnEnter()
		{
			base.OnEnter();

			if (SetPaused.Value) 
				Time.timeScale = 0;
			else
				Time.timeScale = 1;

			Finish();
		}

	}
}
