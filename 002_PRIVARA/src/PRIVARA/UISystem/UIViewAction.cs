/*
 * A PlayMaker state action that, on entering its state, adds a T component to the FSM owner and
 * configures it from the inspector fields: prefab, clone flag, anchor, offset and the prefab's
 * group. It subscribes to the component's create and destroy callbacks, which write the created
 * UISystemObject into the optional uiSystemObject output or clear it. The component itself can
 * also be published through the optional uiView output. On exit, if destroyOnExit is set, it
 * clears the output, unhooks both callbacks, destroys the component and drops its reference.
 * Otherwise everything stays alive for other states to manage through the output variables.
 */
using System;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityLogger;
using HutongGames.PlayMaker;
using UnityEngine;

namespace PRIVARA.UISystem
{
    [Tooltip("Create a UI and show it.")]
    public class UIViewAction<T> : FsmStateAction where T : UIObjectInstance
    {
        [RequiredField]
        [Tooltip("UI prefab to instantiate.")]
        [ActionSection("Graphic")]
        public UISystemObject uiObjectPrefab;

        [Tooltip("Clone the UI prefab on instantiation.")]
        public FsmBool clone;

        [Tooltip("Screen anchor point for the UI.")]
        public Anchor2D screenAnchor = Anchor2D.Center;

        [Tooltip("Offset from screen anchor point.")]
        public Vector2 screenAnchorOffset = Vector2.zero;

        [Tooltip("Set to true if you want the UI to don't be destroyed on exit. Use UISystemObject variable to change the state later.")]
        [ActionSection("Storage")]
        public bool destroyOnExit = true;

        [Tooltip("Output variable to be used if UIDestroyOnExit is false to manage the UISystemObject in other states.")]
        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(UISystemObject))]
        public FsmObject uiSystemObject;

        [Tooltip("Output variable to be used if UIDestroyOnExit is false to manage the UI (View and ViewModel) in other states.")]
        [UIHint(UIHint.Variable)]
        public FsmObject uiView;

        public UISystemObject UIObject
        {
            get {
                // Yields null before OnEnter has added the component, and again after OnExit has
                // destroyed it with destroyOnExit set.
                return _uiView != null ? _uiView.UIObject : null; 
            }

        }

        public T UIView
        {
            get
            {
                return _uiView;
            }
        }

        private T _uiView;

        public override void Reset()
        {
            uiObjectPrefab = null;
            clone = true;
            uiSystemObject = null;
            uiView = null;
            screenAnchor = Anchor2D.Center;
            screenAnchorOffset = Vector2.zero;
            destroyOnExit = true;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // A new component is added on every entry. When destroyOnExit is false, a component
            // from an earlier entry stays on the owner and this field then refers only to the
            // newest one.
            _uiView = Owner.AddComponent<T>();

            _uiView.UIObjectPrefab = uiObjectPrefab;
            _uiView.Clone = clone.Value;
            _uiView.OverridePrefabSettings = true;
            _uiView.UIObjectPivotPoint = screenAnchor;
            _uiView.UIObjectPositionOffset = screenAnchorOffset;
            // Reads a field of the prefab, so uiObjectPrefab must be assigned before the state is
            // entered, as its RequiredField attribute demands.
            _uiView.UIGroup = uiObjectPrefab.group;

            // These are the same two handlers that OnExit removes, so any other handler added here
            // must be removed there too.
            _uiView.onUIObjectCreate += OnUIViewCreated;
            _uiView.onUIObjectDestroy += OnUIViewDestroied;

            // The uiView output is optional. When it is unassigned the component is still created
            // and configured, but other states cannot reach it.
            if (uiView != null)
            {
                uiView.Value = _uiView;
            }
        }

        public override void OnExit()
        {
            // With destroyOnExit false none of this runs, so the component, its two subscriptions
            // and the uiSystemObject value all outlive the state.
            if (destroyOnExit && _uiView != null)
            {
                // The handler is called directly before unsubscribing, because after the next two
                // lines the component's own destroy callback could no longer clear uiSystemObject.
                OnUIViewDestroied();
                _uiView.onUIObjectCreate -= OnUIViewCreated;
                _uiView.onUIObjectDestroy -= OnUIViewDestroied;
                UnityEngine.Object.Destroy(_uiView);
                _uiView = null;
            }
            base.OnExit();
        }

        protected virtual void OnUIViewCreated()
        {
            if(this == null)
            {
                PRIVARADebug.Log(LogLevel.Warning, "UIViewAction.OnUIViewCreated: this is nulll");
                return;
            }
            // The output is optional. Without it the created object is not stored anywhere and
            // only a warning is logged.
            if(uiSystemObject == null)
            {
                PRIVARADebug.Log(LogLevel.Warning, "UIViewAction.OnUIViewCreated: uiSystemObject is nulll");
                return;
            }
            // Takes the object from the component at creation time, the same value the UIObject
            // property returns.
            uiSystemObject.Value = _uiView.UIObject; 
        }

        protected virtual void OnUIViewDestroied()
        {
            if (this == null)
            {
                PRIVARADebug.Log(LogLevel.Warning, "UIViewAction.OnUIViewCreated: this is nulll");
                return;
            }
            if (uiSystemObject == null)
            {
                PRIVARADebug.Log(LogLevel.Warning, "UIViewAction.OnUIViewCreated: uiSystemObject is nulll");
                return;
            }
            // Clearing the output lets other states that read this variable see that the UI object
            // is gone.
            uiSystemObject.Value = null;
        }
    }
}
