/*
 * Shows the SilverWingFlyer score dialog from a PlayMaker state. When a view exists, the FSM's
 * total score, high score and new-high-score flag go into its view model, and its restart, close
 * and tutorial callbacks are wired to send the matching FSM events. The action finishes right
 * after showing the dialog, so only those callbacks move the FSM on.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA;
using PRIVARA.UISystem;
using PRIVARA.Common.BI;

namespace PRIVARA.iBook.UI
{
    [Tooltip("Create a SilverWingFlyer score dialog and show it.")]
    [ActionCategory("PRIVARA - UI")]
    public class ShowSilverWingFlayerScoreDialogAction : UIViewAction<SilverWingFlayerScoreDialogView>
    {
        public FsmInt totalScore;
        public FsmInt highScore;
        public FsmBool isNewHighScore;

        public FsmEvent onRestart;
        public FsmEvent onClose;
        public FsmEvent onTutorial;

        public override void OnEnter()
        {
            base.OnEnter();

            if (UIView != null)
            {
                var viewModel = UIView.ViewModel;
                if (viewModel != null)
                {
                    viewModel.TotalScore = totalScore.Value;
                    viewModel.HighScore = highScore.Value;
                    viewModel.IsNewHighScore = isNewHighScore.Value;

                    // A null event leaves that callback unwired; handlers are added with += on
                    // every entry and never removed here.
                    if (onRestart != null)
                    {
                        viewModel.onRestart += () => {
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
