/*
 * Sets up a button view from PlayMaker fields after the UIView base has run its own entry step,
 * then sends an FSM event on each click. The title and images follow the same rules as in
 * SetUIButtonAction, but the view comes from the base class instead of an object variable.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.UIComponents.Buttons;

namespace PRIVARA.UISystem
{
    /// <summary>
    /// Create a UI button and show it.
    /// </summary>
    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Create a UI button and show it.")]        
    public class ShowUIButtonAction : UIViewAction<ButtonView>
    {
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
            // Runs first. The lines below read UIView.ViewModel directly, so they rely on the base
            // having set UIView.
            base.OnEnter ();

            // A null title keeps the current text, while an empty string replaces it.
            if (title.Value != null) {
                this.UIView.ViewModel.Text = title.Value;
            }

            // The sprite name is only used together with an atlas that is set.
            if (imageAtlas != null)
            {
                this.UIView.ViewModel.ImageAtlas = imageAtlas;

                if (imageSprite != null)
                {
                    this.UIView.ViewModel.Image = imageSprite;
                }
            }
            if (backgroundAtlas != null)
            {
                this.UIView.ViewModel.BackgroundAtlas = backgroundAtlas;

                if (backgroundSprite != null)
                {
                    this.UIView.ViewModel.Background = backgroundSprite;
                }
            }
            // The lambda captures this action, so each click sends onClickEvent to this action's
            // FSM.
            this.UIView.ViewModel.OnClick += () => { this.Fsm.Event (onClickEvent); };
        }
    }
}
