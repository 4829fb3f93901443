/*
 * PlayMaker state action that waits for the UI object held in uiView to be created and then moves
 * it under the FSM's target object. OnEnter subscribes AttachUIObject to the instance's
 * onUIObjectCreate event and OnExit removes it, so only creations while the state is active are
 * attached. On attach, the UI object is reparented, its local transform is reset, and, if
 * isRenderedWithTagert is set, it takes the target's layer.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityHelpers.Extensions;

namespace PRIVARA.UISystem
{
    [Tooltip("Attach a UIObject to a target gameObject. If the target is a 3D Object, consider use a UI3DAchor as target.")]
    public class AttachUITo3DObjectAction : FsmStateAction
    {
        [Tooltip("Target GameObject to be attached to.")]
        public FsmOwnerDefault target;

        [Tooltip("UI will be rendered by the same camera of the Target GameObject.")]
        public bool isRenderedWithTagert;

        [UIHint(UIHint.Variable)]
        [RequiredField]
        [ObjectType(typeof(UIObjectInstance))]
        public FsmObject uiView;

        public override void Reset()
        {
            uiView = null;
            // Defaults to rendering with the target's camera by sharing its layer.
            isRenderedWithTagert = true;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            (uiView.Value as UIObjectInstance).onUIObjectCreate += AttachUIObject;
        }

        public override void OnExit()
        {
            (uiView.Value as UIObjectInstance).onUIObjectCreate -= AttachUIObject;
            base.OnExit();
        }

        private void AttachUIObject()
        {
            UISystemObject uiObject = (uiView.Value as UIObjectInstance).UIObject;
           
            var targetObject = Fsm.GetOwnerDefaultTarget(target);


            Transform transformTarget = targetObject.transform;
            
            if (transformTarget != null)
            {
                // The parent changes first, so the reset below acts on the transform relative to
                // the target.
                uiObject.ChangeParent(transformTarget);
             
                uiObject.transform.ResetLocal();

                if (isRenderedWithTagert)
                {                 
                    // NGUITools.SetLayer applies the layer to the UI object and its children, so
                    // the whole hierarchy matches the target's layer.
                    NGUITools.SetLayer(uiObject.gameObject, transformTarget.gameObject.layer);
                }
            }
        }
    }
}
