/*
 * Shows a stored UI object on entry and finishes. A UIView is shown through Show, while any other
 * UIObjectInstance has its UI object set to Enabled.
 */
namespace PRIVARA.UISystem {
	using HutongGames.PlayMaker;
	
	using PRIVARA.Common.UnityUISystem.Core;
	using PRIVARA.Common.UnityHelpers.Extensions;
	using PRIVARA.Common.UnityLogger;
	using PRIVARA.Common.UnityUISystem.UIComponents.Tooltip;
	
	using UnityEngine;
	
	using EZData;

	using PRIVARA.Common.UnityUISystem.UIComponents;
	using PRIVARA.Common.UnityUISystem.UIComponents.Slider;
	using PRIVARA.Common.UnityUISystem.UIComponents.Timer;

	[ActionCategory("PRIVARA - UI")]
	[Tooltip("Show an UIObject (UIObjectInstance or UIView).")]

	public class ShowUIObject : FsmStateAction {
	
		[RequiredField]
		[ObjectType(typeof(PRIVARA.Common.UnityUISystem.Core.UIObjectInstance))]
		[UIHint(UIHint.Variable)]
		public FsmObject uiView;
		
		public override void OnEnter () {
			// An empty variable does nothing but finish the state.
			if(uiView.Value != null) {
				PRIVARA.Common.UnityUISystem.Core.UIView uiView2 = (uiView.Value as PRIVARA.Common.UnityUISystem.Core.UIView);
				if(uiView2 != null) {
					uiView2.Show();
				} else {
					// Values that are not UIViews are treated as UIObjectInstance; one without a
					// UI object is left as is.
					UIObjectInstance uiOI = (uiView.Value as UIObjectInstance);
					if(uiOI.UIObject != null) {
						uiOI.UIObject.SetState(ObjectState.Enabled);
					}
				}
			}

			Finish();
		}
	}
}
