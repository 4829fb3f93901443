/*
 * Reads the current reader's high score for the selected MiniGame into the HighScore FSM int on
 * entry, through ReaderManager.CurrentReader, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.iBook;

namespace PRIVARA.iBook.MiniGames.PlayMaker.Actions.Reader
{
	[ActionCategory("Reader Score")]
	[Tooltip("Retrieves the score of a minigame for the current reader.")]
	public class GetMiniGameScoreAction : FsmStateAction {
		[Tooltip("Which animation should be played")]
		[UIHint(UIHint.Variable)]
		public FsmInt HighScore;

		public MiniGameName MiniGame;

		public override void OnEnter()
		{
            base.OnEnter();

            HighScore.Value = ReaderManager.CurrentReader.GetHighScore(MiniGame);

            Finish();
        }
	}
}
