/*
 * Submits a score for the selected mini game to the current reader on entry, branches the FSM on
 * the outcome, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.iBook;

namespace PRIVARA.iBook.MiniGames.PlayMaker.Actions.Reader
{
	[ActionCategory("Reader Score")]
	[Tooltip("Sets the score of a minigame for the current reader.")]
	public class SetMiniGameScoreAction : FsmStateAction {
		[Tooltip("The score to give to the reader")]
		[UIHint(UIHint.Variable)]
		public FsmInt score;

		public MiniGameName MiniGame;

		[Tooltip("The event that is invoked if a new high score is obtained")]
		[UIHint(UIHint.Variable)]
		public FsmEvent NewHighScore;

		[Tooltip("The event that is invoked if a new high score is not obtained")]
		[UIHint(UIHint.Variable)]
		public FsmEvent LowScore;
		


		public override void OnEnter()
		{
			base.OnEnter();

			// The bool that SetHighScore returns picks the event: true sends NewHighScore and
			// false sends LowScore, so exactly one of them fires per entry.
			if(ReaderManager.CurrentReader.SetHighScore(MiniGame, score.Value))
			{	
				Fsm.Event(NewHighScore);
			}
			else
			{
				Fsm.Event(LowScore);
			}

			Finish();
		}

	}
}
