/*
 * PlayMaker actions that create, configure and stop UI system objects. The overhead action builds
 * a UI object either tied to a target's transform or centred on screen with a UIOverhead component
 * linking it to the target. It shows the message through a TooltipController and can close the
 * object on exit. The slider, slider dialog and timer actions copy their FSM values onto the
 * UIView exposed by their generic base classes, after the base OnEnter runs. The stop action halts
 * a stored TimerView's view model and can destroy the view on exit.
 */
namespace PRIVARA.UISystem {
	using HutongGames.PlayMaker;
	
	using PRIVARA.Common.UnityUISystem.Core;
	using PRIVARA.Common.UnityHelpers.Extensions;
	using PRIVARA.Common.UnityLogger;
	using PRIVARA.Common.UnityUISystem.UIComponents.Tooltip;
	
	using UnityEngine;
	using System;
	
	using EZData;

	using PRIVARA.Common.UnityUISystem.UIComponents;
	using PRIVARA.Common.UnityUISystem.UIComponents.Slider;
	using PRIVARA.Common.UnityUISystem.UIComponents.Timer;

	/// <summary>
	/// Create an overhead UI and show it (use UISystemObject to target different 3D objects in the scene).
	/// </summary>
	[ActionCategory("PRIVARA - UI")]
	[Tooltip("Create a UI Overhead and show it.")]
	public class ShowUIOverheadAction : FsmStateAction {
		
		[Tooltip("Target GameObject on which to show the overhead message.")]
		public FsmOwnerDefault target;
		
		[Tooltip("Overhead Message.")]
		public FsmString message;
		
		[ActionSection("Graphic")]

		[Tooltip("UI Overhead prefab to instantiate. TooltipController component is required.")]
		public UISystemObject uiObjectPrefab;

		[Tooltip("UI will be rendered by the same camera of the Target GameObject.")]
		public bool isRenderedWithTagert = true;
		
		[ActionSection("Storage")]
		
		[Tooltip("Set to true if you want the Overhead to don't be destroyed on exit. Use UIOverheadSystemObject variable to change the state later.")]
		public bool uiDestroyOnExit = true;
		
		[Tooltip("Output variable to be used if UIDestroyOnExit is false to manage the Overhead in other states.")]
		public FsmObject uiOverheadSystemObject;
		
		private UISystemObject _uiObject;
		private PRIVARA.Common.UnityUISystem.UIComponents.UIOverhead _uiOverhead;
		
		public override void Reset() {
			uiObjectPrefab = null;

			uiOverheadSystemObject = null;
		}
		
		public override void OnEnter() {
			base.OnEnter();
			
			if(uiObjectPrefab != null) {
				// When rendered with the target, the UI object is created as a 3D UI object tied
				// to the target's transform; otherwise it is a screen object at the centre anchor.
				if(isRenderedWithTagert) {
					_uiObject = UIManager.Create3DUIObject(uiObjectPrefab, uiObjectPrefab.group, ObjectState.Enabled, true, base.Fsm.GetOwnerDefaultTarget(target).transform, isRenderedWithTagert);
				} else {
					_uiObject = UIManager.CreateUIObject(uiObjectPrefab, Anchor2D.Center, uiObjectPrefab.group, uiObjectPrefab.screenAnchorOffset, ObjectState.Enabled);

					// On the screen path, a UIOverhead component is added to the target and given
					// the new UI object.
					_uiOverhead = base.Fsm.GetOwnerDefaultTarget(target).AddComponent<PRIVARA.Common.UnityUISystem.UIComponents.UIOverhead>();
					_uiOverhead.uiObject = _uiObject;
					
					// Closing the UI object destroys that UIOverhead component, so it does not
					// stay on the target.
					_uiObject.OnUISystemObjectClosed += delegate (UISystemObject uiObject) {
						UnityEngine.Object.Destroy(_uiOverhead);
					};
				}
			}
			
			// Skipped when no UI object exists; an empty message leaves the tooltip text unset.
			if(_uiObject) {
				var tooltipController = _uiObject.EnsureComponentAttached<TooltipController>();
				
		        if(tooltipController != null && !string.IsNullOrEmpty(message.Value)) {
		            tooltipController.ShowTooltipText(message.Value);
		        }
		        
		        // Publishing the object lets later states close it when uiDestroyOnExit is false.
		        uiOverheadSystemObject.Value = _uiObject;
			}
		}
		
		public override void OnExit() {
						
			// With uiDestroyOnExit false, the object stays open and is left for other states to
			// close through the output variable.
			if (uiDestroyOnExit && _uiObject != null) {
				_uiObject.SetState(ObjectState.Closed);
				_uiObject = null;
			}
		}
	}

	/// <summary>
	/// Create an UI Slider and show it.
	/// </summary>
	[ActionCategory("PRIVARA - UI")]
	[Tooltip("Create a UI slider and show it.")]
	public class ShowUISliderAction : UIViewAction<SliderView> {
		public FsmInt max;
		public FsmInt min;
		public FsmInt value;

		public override void Reset() {
			base.Reset();

			max = 10;
			min = 0;
			// The start value is the midpoint of the default range: (10 - 0) / 2 = 5, using
			// integer division.
			value = (max.Value - min.Value) / 2;
		}
		
		public override void OnEnter() {
			base.OnEnter();
			
			// Each value is copied only if its FSM variable exists, after base.OnEnter has run.
			if(max != null) {
				UIView.maxValue = max.Value;
			}
			if(min != null) {
				UIView.minValue = min.Value;
			}
			if(value != null) {
				UIView.startValue = value.Value;
			}

			Finish();
		}
	}

	/// <summary>
	/// Create a Dialog and show it.
	/// </summary>
	[ActionCategory("PRIVARA - UI")]
	[Tooltip("Create a dialog with a UI slider and show it.")]
	public class ShowUISliderDialogAction : CommonShowUIDialogAction<SliderDialogView, PRIVARA.Common.UnityUISystem.UIComponents.Slider.SliderDialogViewModel> {
		public FsmInt max;
		public FsmInt min;
		public FsmInt value;

		public override void Reset() {
			base.Reset();

			max = 10;
			min = 0;
			// Same midpoint default as the plain slider: 5 for the range 0 to 10.
			value = (max.Value - min.Value) / 2;
		}

		public override void OnEnter() {
			base.OnEnter();
			
			if(max != null) {
				UIView.maxSliderValue = max.Value;
			}
			if(min != null) {
				UIView.minSliderValue = min.Value;
			}
			if(value != null) {
				UIView.startSliderValue = value.Value;
			}

			Finish();
		}
	}

	
	/// <summary>
	/// Create an UI Timer and show it.
	/// </summary>
	[ActionCategory("PRIVARA - UI")]
	[Tooltip("Create a UI timer and show it.")]
	public class ShowUITimerAction : UIViewAction<TimerView> {
		
		[Tooltip("Timer duration.")]
		public FsmFloat duration;
		public FsmBool countown;
		public FsmBool playAutomatically;
		public FsmString textFormat;
		
		[Tooltip("Event to send on timer expired.")]
		public FsmEvent onExpiredEvent;
		
		public override void Reset() {
			base.Reset();

			duration = 0.0f;
			playAutomatically = true;
			textFormat = "G";
			countown = true;
		}
		
		// Code that runs on entering the state.
		public override void OnEnter() {
			base.OnEnter();
				
			// On expiry the timer sends onExpiredEvent if one is set. The state does not finish on
			// its own here.
			UIView.ViewModel.OnExpire += delegate {
    			if(onExpiredEvent != null) {
    				Fsm.Event(onExpiredEvent);
    			}
    		};
			
			// Duration, countdown mode and text format are applied, and playback started, only
			// when duration exists. With playAutomatically false, the timer waits for another
			// caller to Play it.
			if(duration != null) {
				UIView.ViewModel.Duration = duration.Value;
				UIView.countdown = countown.Value;
				UIView.timeFormat = textFormat.Value;
				if(playAutomatically.Value) {
					UIView.ViewModel.Play();
				}
			}
		}
	}

	[ActionCategory("PRIVARA - UI")]
	[Tooltip("Stop a UI Timer .")]
	public class StopUITimer : FsmStateAction {

		[Tooltip("UITimer variable to be used.")]
		[RequiredField]
		[ObjectType(typeof(TimerView))]
		[UIHint(UIHint.Variable)]
		public FsmObject uiTimerView;

		[Tooltip("Set to true if you want the UI to be destroyed on exit.")]
		public bool destroyOnExit = true;
		
		public override void OnEnter() {
			base.OnEnter();
			
			if(uiTimerView == null) {
				Finish();
				return;
			}
			
			// A value that is not a TimerView, or a view without a view model, finishes the state
			// without stopping anything.
			TimerView timer = (uiTimerView.Value) as TimerView;
			TimerViewModel viewModel = timer != null ? timer.ViewModel : null;

			if(viewModel == null) {
				Finish();
				return;
			}

			viewModel.Stop();

			Finish();
		}
		
		public override void OnExit() {
			if (destroyOnExit && uiTimerView != null) {
                TimerView timer = (uiTimerView.Value) as TimerView;

                // This destroys only the TimerView component, not its GameObject. Clearing the
                // variable's value stops a second destroy on re-exit.
                UnityEngine.Object.Destroy(timer);
                uiTimerView.Value = null;
			}

			base.OnExit();
		}
	}

}
