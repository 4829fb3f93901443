/*
 * On Start, has UIManager build a UI object from a prefab, by default the UISystemObject on the
 * same GameObject. The object is either cloned or the prefab itself is used, and it gets the
 * prefab's group, anchor and offset unless OverridePrefabSettings supplies its own. The component
 * fires onUIObjectCreate after creation and onUIObjectDestroy when destroyed. It closes the object
 * when it is destroyed and destroys itself when the object closes.
 */
using System;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.Core
{
    public class UIObjectInstance : MonoBehaviour
    {
        public UISystemObject UIObjectPrefab;
        /// <summary>
        /// Must not change between Awake and Start; Start turns it off if the object was already
        /// taken in place.
        /// </summary>
        public bool Clone = true;
        public ObjectState UIState = ObjectState.Enabled;
        public bool OverridePrefabSettings;
        public Anchor2D UIObjectPivotPoint = Anchor2D.Center;
        public Vector2 UIObjectPositionOffset;
        public UISystemObject.GroupType UIGroup;

        public Action onUIObjectCreate;
        public Action onUIObjectDestroy;

        private UISystemObject _uiObject;
        public UISystemObject UIObject
        {
            get { return _uiObject; }
        }

        protected virtual void Awake()
        {
            if (UIObjectPrefab == null)
            {
                UIObjectPrefab = gameObject.GetComponent<UISystemObject>();
            }

            // Does not need to be clone.           
            if (!Clone)
            {
                // Without cloning, the object is known from Awake on, before Start registers it
                // with UIManager.
                _uiObject = UIObjectPrefab;
            }
        }

        protected virtual void Start()
        {
            //enforce no clone
            if (Clone && _uiObject != null && _uiObject == UIObjectPrefab)
            {
                // An object equal to the prefab here means Awake ran with Clone false; cloning now
                // would replace a reference others may already hold, so cloning is turned off.
                PRIVARADebug.Log("UIObjectInstance.Start", LogLevel.Warning, "Clone request and UIObject already assigned => Clone will be avoided because otherwise previous refernces to the uiObject will become wrong. Don't change Clone property between Awake and Start.");
                Clone = false;
            }

            if (UIObjectPrefab != null)
            {
                UISystemObject.GroupType groupType = UIObjectPrefab.group;
                Vector2 offsetFromAnchor = UIObjectPrefab.screenAnchorOffset;
                Anchor2D pivotPoint = UIObjectPrefab.screenAnchor;


                if (OverridePrefabSettings)
                {
                    groupType = UIGroup;
                    offsetFromAnchor = UIObjectPositionOffset;
                    pivotPoint = UIObjectPivotPoint;
                }

                // UIManager's instance must exist by now, since CreateUIObject dereferences it.
                _uiObject = UIManager.CreateUIObject(UIObjectPrefab, pivotPoint, groupType, offsetFromAnchor, UIState, Clone);
               _uiObject.OnUISystemObjectClosed += OnUIObjecyClosed;

                if (onUIObjectCreate != null)
                {
                    onUIObjectCreate();
                }
            }
        }

        protected virtual void OnDestroy()
        {
            // Garbage collector ignore prefabs given by unity.
            UIObjectPrefab = null;

            if (_uiObject != null)
            {
                // Unsubscribing before closing keeps a close notification, if the state change
                // raises one, from calling back into this component while it is being destroyed.
                _uiObject.OnUISystemObjectClosed -= OnUIObjecyClosed;
                _uiObject.SetState(ObjectState.Closed);
                _uiObject = null;
            }

            if (onUIObjectDestroy != null)
            {
                onUIObjectDestroy();
            }
        }

        private void OnUIObjecyClosed(UISystemObject uiObject)
        {
            // The reference is cleared first so that OnDestroy, run by the Destroy below, does not
            // close the object a second time.
            _uiObject = null;
            Destroy(this);
        }
    }
}
