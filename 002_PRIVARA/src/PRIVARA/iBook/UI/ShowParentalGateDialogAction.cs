/*
 * Shows a parental gate dialog through the UIView base and links its three exits to FSM events,
 * reporting each one as a custom event. On the first entry of this action it sends a "Shown" event
 * and creates a dictionary that later entries keep reusing. Each entry writes the current reader
 * id into that dictionary. Each exit handler stores its exit mode, sends a "Closed" event with the
 * dictionary, then fires its FSM event.
 */
using HutongGames.PlayMaker;
using System.Collections.Generic;
using PRIVARA.Common.BI;
using UnityEngine;

namespace PRIVARA.iBook.UI
{
    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Create a dialog with a Parental Gate and show it.")]
    public class ShowParentalGateDialogAction :
    PRIVARA.UISystem.UIViewAction<ParentalGateDialogView>
    {
        public FsmEvent onRightAnswer;
        public FsmEvent onWrongAnswer;
        public FsmEvent onClose;
        /// <summary>
        /// Held per action instance, so "Shown" is sent once however many times the state is
        /// entered.
        /// </summary>
        bool _isFirstTime = true;

        private Dictionary<string, object> _customDataMap;

        public override void OnEnter ()
        {
            base.OnEnter ();

            if (_isFirstTime) {
                _isFirstTime = false;
                _customDataMap = new Dictionary<string, object> ();
                TRCBI.SendCustomEvent ("ParentalGateAction", 0, "ParentalGate",
                    "Shown", string.Empty, _customDataMap);
            }

            // Written after the first "Shown" call, so that call is made before the dictionary
            // holds a reader id.
            _customDataMap ["ReaderId"] = ReaderManager.CurrentReader.ReaderId.ToString ();

            if (UIView != null) {
                ParentalGateViewModel _viewModel = this.UIView.ViewModel;

                if (_viewModel != null) {
                    // A handler is added only when its FSM event is set, so an exit with no event
                    // also gets no "Closed" report.
                    if (this.onRightAnswer != null) {
                        this.UIView.onRightAnswer += delegate {
                            _customDataMap ["ExitMode"] = "RightAnswer";
                            TRCBI.SendCustomEvent ("ParentalGateAction", 0, "ParentalGate",
                            "Closed", string.Empty, _customDataMap);
                            this.Fsm.Event (this.onRightAnswer);
                        };
                    }
                    if (this.onWrongAnswer != null) {
                        this.UIView.onWrongAnswer += delegate {
                            _customDataMap ["ExitMode"] = "WrongAnswer";
                            TRCBI.SendCustomEvent ("ParentalGateAction", 0, "ParentalGate",
                            "Closed", string.Empty, _customDataMap);
                            this.Fsm.Event (this.onWrongAnswer);
                        };
                    }
                    if (this.onClose != null) {
                        // The close handler goes on the view model, while the two answer handlers
                        // go on the view itself.
                        _viewModel.onClose += delegate {
                            _customDataMap ["ExitMode"] = "Closed";
                            TRCBI.SendCustomEvent ("ParentalGateAction", 0, "ParentalGate",
                                "Closed", string.Empty, _customDataMap);
                            this.Fsm.Event (this.onClose);

                        };
                    }
                }
            }
            // The action ends right away. The handlers stay attached and fire when the dialog is
            // answered or closed.
            Finish ();
        }
    }
}
