/*
 * Shows the Giggle Pigs swipe tickle view and updates its view model each frame. The FSM swipe
 * count is copied in, and while that count is zero the animation step ping-pongs between 1 and 4
 * every 0.2 seconds. The action never calls Finish, so it runs until the state exits.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.UISystem;

namespace PRIVARA.iBook.UI
{
	[ActionCategory("PRIVARA - UI")]
	[Tooltip("Create a Giggle Pigs swipe tickle view and show it.")]
	public class ShowGigglePigsSwipeTickleViewAction : UIViewAction<GigglePigsSwipeTickleView>
	{
        const float ANIM_STEP_TIME = 0.2f;
        const int ANIM_STEP_COUNT = 4;
    
        [RequiredField]
        public FsmInt swipeCount;

        GigglePigsSwipeTickleViewModel _uiViewModel;
        float _startTime;
        int _animationStep = 1;
        /// <summary>
        /// Only _animationDir changes after start; OnEnter does not reset it, so a later entry
        /// resumes in the last direction.
        /// </summary>
        int _animationDir = 1;
        
		public override void OnEnter()
		{
			base.OnEnter();

			if (UIView != null)
			{
                _startTime = Time.time;

				_uiViewModel = UIView.ViewModel;
				_uiViewModel.AnimationStep = _animationStep;
                _uiViewModel.AnimationStepString = _animationStep.ToString ();
                UIView.Show();
			}
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
            if (_uiViewModel != null)
			{
                _uiViewModel.SwipeCount = swipeCount.Value;
                if (swipeCount.Value == 0)
                {
                    float now = Time.time;
                    float d = now - _startTime;
                
                    if (d > ANIM_STEP_TIME)
                    {
                        int aniStep = _uiViewModel.AnimationStep;
                        // Bounces at the ends: from 4 moving up it turns and goes to 3, and from 1
                        // moving down it goes to 2, giving 1, 2, 3, 4, 3, 2, 1, 2. Once the swipe
                        // count is non-zero the step stays where it is.
                        if (aniStep >= ANIM_STEP_COUNT && _animationDir == 1)
                        {
                            _animationDir = -1;
                        }
                        else if (aniStep <= 1 && _animationDir == -1)
                        {
                            _animationDir = 1;
                        }
                        aniStep += _animationDir;
                        _uiViewModel.AnimationStep = aniStep;
                        _uiViewModel.AnimationStepString = aniStep.ToString ();
                        _startTime = now;
                    }
                }
            }
		}
	}
}
