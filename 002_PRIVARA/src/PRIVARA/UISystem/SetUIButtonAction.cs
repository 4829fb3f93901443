/*
 * Writes values from PlayMaker fields into the view model of an existing ButtonView. When an event
 * is set, clicks on that button also send it to the FSM. OnEnter resolves the view from the object
 * variable and stops if there is no view or view model. It then copies the title and images, hooks
 * the click handler and finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityUISystem.UIComponents.Buttons;

namespace PRIVARA.UISystem
{
    /// <summary>
    /// Set an UIButton properties values.
    /// </summary>
    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Set an UIButton properties values.")]        
    public class SetUIButtonAction : FsmStateAction
    {
        [Tooltip ("UIButton variable to be used.")]
        [RequiredField]
        [UIHint (UIHint.Variable)]
        [ObjectType (typeof (ButtonView))]
        public FsmObject uiButtonView;

        [Tooltip ("Button Title.")]
        public FsmString title;

        [Tooltip ("Event to send on button click.")]
        public FsmEvent onClickEvent;
        
        [Tooltip ("To edit Image atlas and sprite, check the Image checkbox in the Images section below.")]
        public string imageSprite;

        [Tooltip ("To edit Image atlas and sprite, check the Image checkbox in the Images section below.")]
        public UIAtlas imageAtlas;

        [Tooltip ("To edit Background atlas and sprite, check the Background checkbox in the Images section below.")]
        public string backgroundSprite;

        [Tooltip ("To edit Background atlas and sprite, check the Background checkbox in the Images section below.")]
        public UIAtlas backgroundAtlas;

        /// <summary>
        /// Only the image fields are cleared here. The view variable, title and click event are not
        /// touched.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            imageSprite = null;
            imageAtlas = null;
            backgroundSprite = null;
            backgroundAtlas = null;
        }

        public override void OnEnter ()
        {
            base.OnEnter ();

            if (uiButtonView == null) {
                Finish ();
                return;
            }
            // The as cast gives null when the variable holds anything but a ButtonView, and the
            // next check turns that into an early finish.
            ButtonView buttonView = uiButtonView.Value as ButtonView;
            ButtonViewModel viewModel = buttonView != null ? buttonView.ViewModel : null;

            if (viewModel == null) {
                Finish ();
                return;
            }
            // A null title leaves the button text as it is, but an empty string still overwrites
            // it.
            if (title.Value != null) {
                viewModel.Text = title.Value;
            }

            // A sprite name is applied only together with its atlas. A name without an atlas is
            // ignored, while an atlas without a name changes the atlas and keeps the current
            // sprite name.
            if (imageAtlas != null)
            {
                viewModel.ImageAtlas = imageAtlas;

                if (imageSprite != null)
                {
                    viewModel.Image = imageSprite;
                }
            }
            if (backgroundAtlas != null)
            {
                viewModel.BackgroundAtlas = backgroundAtlas;

                if (backgroundSprite != null)
                {
                    viewModel.Background = backgroundSprite;
                }
            }
            // An earlier entry's handler is removed first, so a click raises the event once however
            // often the state is entered. The action finishes at once, so the handler stays after
            // the state is left.
            if (onClickEvent != null)
            {
                viewModel.OnClick -= OnButtonClick;
                viewModel.OnClick += OnButtonClick;
            }
            Finish();
        }

        /// <summary>
        /// Runs on each click while it stays subscribed, sending onClickEvent to this action's FSM.
        /// </summary>
        private void OnButtonClick ()
        {
            Fsm.Event (onClickEvent);
        }
    }
}
