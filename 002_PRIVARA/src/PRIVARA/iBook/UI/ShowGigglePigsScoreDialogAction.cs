/*
 * Shows the Giggle Pigs score dialog from a PlayMaker state. When a view exists, the FSM's counts,
 * scores and high-score flag are copied into its view model, and the dialog's restart, close and
 * tutorial callbacks are wired to send the matching FSM events. The action finishes as soon as the
 * dialog is shown, so later transitions come only from those callbacks.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.UISystem;
using PRIVARA.Common.BI;
using PRIVARA;

namespace PRIVARA.iBook.UI
{
	[Tooltip("Create a Giggle Pigs score dialog and show it.")]
	[ActionCategory("PRIVARA - UI")]
	public class ShowGigglePigsScoreDialogAction : UIViewAction<GigglePigsScoreDialogView>
	{

		public FsmInt pigsCount;
		public FsmInt goldPigsCount;
        public FsmInt totalScore;
        public FsmInt highScore;
        public FsmBool isNewHighScore;

        public FsmEvent onRestart;
        public FsmEvent onClose;
        public FsmEvent onTutorial;
        public FsmString tutorialName;
        
		public override void OnEnter()
		{
			base.OnEnter();

			if (UIView != null)
			{
				var viewModel = UIView.ViewModel;
				if (viewModel != null)
				{
					viewModel.PigsCount = pigsCount.Value;
					viewModel.GoldPigsCount = goldPigsCount.Value;
                    viewModel.TotalScore = totalScore.Value;
                    viewModel.HighScore = highScore.Value;
                    viewModel.IsNewHighScore = isNewHighScore.Value;

                    // An unset event leaves its callback unsubscribed; each entry into the state
                    // adds handlers with +=, and none are removed here.
                    if (onRestart != null)
                    {
                        viewModel.onRestart += () =>
                        {
                            Fsm.Event(onRestart);
                        };
                    }

                    if (onClose != null)
                    {
                        viewModel.onClose += () =>
                        {
                            Fsm.Event(onClose);
                        };
                    }
                    
                    if (onTutorial != null)
                    {
                        viewModel.onTutorial += () =>
                        {
                            // Sends the tutorial-start analytics call with the tutorial name and
                            // the current reader id before raising the FSM event.
                            TRCBI.SendTutorialStarted(tutorialName.Value, ReaderManager.CurrentReader.ReaderId);
                            Fsm.Event(onTutorial);
                        };
                    }

				}
				UIView.Show();
			}
			
			Finish();
		}
	}
}
