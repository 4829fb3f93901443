/*
 * Creates and tracks UI objects through a single persistent manager. Every static method forwards
 * to the instance set in Awake, so a UIManager must have woken before any of them is called.
 * Creating an object parents it under a screen anchor, or under a given transform for 3D objects.
 * It then applies the group's stored state before the object's own initial state and records the
 * object in a per-group list. Group state changes are stored and pushed to every listed object,
 * and closed objects leave their lists. Scene-loading events turn tweening off and back on for all
 * listed objects.
 */
using System;
using System.Collections.Generic;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnityHelpers.Managers;
using UnityEngine;
using PRIVARA.Common.UnityLogger;
using Debug = UnityEngine.Debug;
using PRIVARA.Common.UnityUISystem.NGUIHandlers;

namespace PRIVARA.Common.UnityUISystem.Core
{
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; every static method dereferences it without a check.
        /// </summary>
        protected static UIManager _instance;
        /// <summary>
        /// Objects per group, added on creation and removed when an object reports it closed; group
        /// state changes and tweening toggles walk these lists.
        /// </summary>
        protected Dictionary<UISystemObject.GroupType, List<UISystemObject>> _groupToUIObjects = new Dictionary<UISystemObject.GroupType, List<UISystemObject>>();
        /// <summary>
        /// Group states, created lazily as Enabled; a state is kept even for a group with no
        /// objects, so objects created later inherit it.
        /// </summary>
        protected Dictionary<UISystemObject.GroupType, ObjectState> _uiGroupStates = new Dictionary<UISystemObject.GroupType, ObjectState>();
        
        /// <summary>
        /// Camera drawing the manager's own layer; objects on a layer no camera draws fall back to
        /// it.
        /// </summary>
        protected UnityEngine.Camera _uiManagerCamera;

        /// <summary>
        /// Becomes true on the first EnableInput that finds a camera; the four flags below then
        /// hold that camera's input settings and are not read again.
        /// </summary>
        protected bool isCacheValid = false;
        protected bool useMouseAllowed;
        protected bool useTouchAllowed;
        protected bool useKeyboardAllowed;
        protected bool useControllerAllowed;

        public static UIManager Instance
        {
            get { return _instance; }
        }
        
        /// <summary>
        /// Each overload fills the next missing argument from the prefab (anchor, group, offset) or
        /// with a default (Enabled, instantiate), ending in the private creator.
        /// </summary>
        public static UISystemObject CreateUIObject(UISystemObject uiPrefab)
        {
            return CreateUIObject(uiPrefab,uiPrefab.screenAnchor);
        }

        public static UISystemObject CreateUIObject(UISystemObject uiPrefab, Anchor2D anchor2D)
        {
            return CreateUIObject(uiPrefab, anchor2D, uiPrefab.group);
        }

        public static UISystemObject CreateUIObject(UISystemObject uiPrefab, Anchor2D anchor2D, UISystemObject.GroupType groupType)
        {
            return CreateUIObject(uiPrefab, anchor2D, groupType, uiPrefab.screenAnchorOffset);
        }

        public static UISystemObject CreateUIObject(UISystemObject uiPrefab, Anchor2D anchor2D, UISystemObject.GroupType groupType, Vector2 offsetFromAnchor)
        {
          return CreateUIObject(uiPrefab, anchor2D, groupType, offsetFromAnchor, ObjectState.Enabled);
        }

        public static UISystemObject CreateUIObject(UISystemObject uiPrefab, Anchor2D anchor2D, UISystemObject.GroupType groupType, Vector2 offsetFromAnchor, ObjectState initialState)
        {
          return CreateUIObject(uiPrefab, anchor2D, groupType, offsetFromAnchor, initialState, true);
        }

        public static UISystemObject CreateUIObject(UISystemObject uiPrefab, Anchor2D anchor2D, UISystemObject.GroupType groupType, Vector2 offsetFromAnchor, ObjectState initialState, bool instantiate)
        {
            // ref hands over this method's own copy of the offset, so the scaling done inside
            // never reaches the caller.
            return _instance._CreateUIObject(uiPrefab, anchor2D, groupType, ref offsetFromAnchor, initialState, instantiate);
        }

        /// <summary>
        /// Takes anchor, group and offset straight from the prefab in one call instead of going
        /// through the chain.
        /// </summary>
        public static UISystemObject CreateUIObject(UISystemObject uiPrefab, ObjectState initialState)
        {
            return CreateUIObject(uiPrefab, uiPrefab.screenAnchor, uiPrefab.group, uiPrefab.screenAnchorOffset, initialState, true);
        }
        
        public static UISystemObject Create3DUIObject(UISystemObject uiPrefab, UISystemObject.GroupType groupType, ObjectState initialState, bool instantiate, Transform parentTransform)
        {
            // This overload always passes isRenderedWithParent as true, so a parented object takes
            // the parent's layer.
            return _instance._Create3DUIObject(uiPrefab, instantiate, groupType, initialState, parentTransform, true);
        }

        public static UISystemObject Create3DUIObject(UISystemObject uiPrefab, UISystemObject.GroupType groupType, ObjectState initialState, bool instantiate, Transform parentTransform,bool isRenderedWithParent)
        {
          return _instance._Create3DUIObject(uiPrefab, instantiate, groupType, initialState, parentTransform,isRenderedWithParent);
        }

        public static ObjectState GetCurrentGroupState(UISystemObject.GroupType groupType)
        {
            return _instance._GetCurrentGroupState(groupType);
        }

        public static void ChangeGroupStates(List<UIGroupState> groupStates)
        {
            _instance._ChangeGroupStates(groupStates);
        }

        /// <summary>
        /// The camera is found by the object's layer, not by its place in the hierarchy.
        /// </summary>
        public static Camera FindCamera(GameObject gameObject)
        {
            return NGUITools.FindCameraForLayer(gameObject.layer);
        }

        private UISystemObject _CreateUIObject(UISystemObject uiPrefab, Anchor2D anchor2D, UISystemObject.GroupType groupType, ref Vector2 offsetFromAnchor, ObjectState initialState, bool instantiate)
        {
            // With instantiate false the prefab object itself is reparented and registered.
            UISystemObject uiObject = instantiate ? Instantiate(uiPrefab) as UISystemObject : uiPrefab;
            UnityEngine.Camera uiObjectCamera = FindCamera(uiObject.gameObject);

            

            // An object whose layer no camera renders is moved to the manager's layer, so the
            // manager's camera draws it and the anchor is resolved against that camera.
            if (uiObjectCamera == null)
            {
                NGUITools.SetLayer(uiObject.gameObject, gameObject.layer);
                uiObjectCamera = _uiManagerCamera;
            }

            Transform newParent = UIAnchorWrapper.GetAnchorTransform(anchor2D, uiObjectCamera);

            // The prefab's scale is read before reparenting and restored after it, so the object
            // keeps its authored scale under the anchor; position and rotation are zeroed to sit
            // on the anchor.
            Vector3 scale = uiPrefab.transform.localScale;
            uiObject.ChangeParent(newParent);
            uiObject.transform.localScale = scale;
            uiObject.transform.localPosition = Vector3.zero;
            uiObject.transform.localRotation = Quaternion.identity;

            // The offset is scaled by the manager's x scale; for example, (20, 10) under a manager
            // scaled 0.5 becomes (10, 5).
            offsetFromAnchor = offsetFromAnchor * transform.localScale.x;

            if (uiPrefab.allowOverridePivot)
            {
                // Only prefabs that allow it are moved so that the pivot matching the anchor lands
                // at the offset point.
                uiObject.transform.SetToPivotPositionAtPoint(uiObject.WorldBounds, offsetFromAnchor, Conversion.Anchor2DToPivotPoint(anchor2D));
            }

            uiObject.group = groupType;
            // Subscribing lets OnUISystemObjectClose take the object out of its group list when it
            // closes.
            uiObject.OnUISystemObjectClosed += OnUISystemObjectClose;

            //check to see if the group has a predefined state
            uiObject.SetGroupState(GetCurrentGroupState(groupType));

            
            // The group state is applied before the object's own state; GetCurrentGroupState also
            // inserts an Enabled entry for a group seen for the first time.
            uiObject.SetState(initialState);


            // A group gets its list on first use; the same object registered twice appears twice.
            if (!_groupToUIObjects.ContainsKey(groupType))
            {
                _groupToUIObjects.Add(groupType, new List<UISystemObject>());
            }
            _groupToUIObjects[groupType].Add(uiObject);

            return uiObject;
        }

        private UISystemObject _Create3DUIObject(UISystemObject uiPrefab, bool instantiate, UISystemObject.GroupType groupType, ObjectState initialState, Transform parentTransform, bool isRenderedWithParent)
        {
            UISystemObject uiObject = instantiate ? Instantiate(uiPrefab) as UISystemObject : uiPrefab;

            // Without a parent the object keeps its current place and layer.
            if (parentTransform != null)
            {
                uiObject.ChangeParent(parentTransform);
                // Runs after reparenting, so it acts on the transform relative to the new parent.
                uiObject.transform.ResetLocal();
              
                if (isRenderedWithParent == true)
                {
                  NGUITools.SetLayer(uiObject.gameObject, parentTransform.gameObject.layer);
                }
         
            }
            uiObject.group = groupType;
            uiObject.OnUISystemObjectClosed += OnUISystemObjectClose;


            //check to see if the group has a predefined state
            uiObject.SetGroupState(GetCurrentGroupState(groupType));


            uiObject.SetState(initialState);


            if (!_groupToUIObjects.ContainsKey(groupType))
            {
                _groupToUIObjects.Add(groupType, new List<UISystemObject>());
            }
            _groupToUIObjects[groupType].Add(uiObject);

            return uiObject;
        }

        /// <summary>
        /// Reading has a side effect: an unknown group is stored as Enabled, and stays Enabled
        /// until ChangeGroupStates says otherwise.
        /// </summary>
        private ObjectState _GetCurrentGroupState(UISystemObject.GroupType groupType)
        {
            if (!_uiGroupStates.ContainsKey(groupType))
            {
                _uiGroupStates.Add(groupType, ObjectState.Enabled);
            }
            return _uiGroupStates[groupType];
        }

        private void _ChangeGroupStates(List<UIGroupState> groupStates)
        {
            foreach (UIGroupState groupState in groupStates)
            {
                if (!_uiGroupStates.ContainsKey(groupState.groupType))
                {
                    _uiGroupStates.Add(groupState.groupType, ObjectState.Enabled);
                }

                // Logged before the assignment, so the log shows both the old and the new state.
                PRIVARADebug.Log("UIManager.ChangeGroupStates", LogLevel.Debug, "Group {0}: from state {1} to state {2}", groupState.groupType, _uiGroupStates[groupState.groupType], groupState.groupState);

                _uiGroupStates[groupState.groupType] = groupState.groupState;

                // A group without created objects only stores the state; objects created later
                // pick it up when they are created.
                if (_groupToUIObjects.ContainsKey(groupState.groupType))
                {
                    foreach (UISystemObject uiObject in _groupToUIObjects[groupState.groupType])
                    {
                        uiObject.SetGroupState(groupState.groupState);
                    }
                }
            }
        }

        public static void EnableInput(bool enable)
        {
            _instance._EnableInput(enable);
        }

        private void _EnableInput(bool enable)
        {
            foreach (UICamera c in UICamera.list)
            {
                // The allowed flags come from whichever camera is first in UICamera.list on the
                // first call that finds one; every camera then gets enable AND those cached flags.
                if (!isCacheValid)
                {
                    isCacheValid = true;
                    useMouseAllowed = c.useMouse;
                    useTouchAllowed = c.useTouch;
                    useKeyboardAllowed = c.useKeyboard;
                    useControllerAllowed = c.useController;
                }

                // For example, a cached useTouch of false keeps touch off on every camera even
                // when enable is true.
                c.useMouse = enable && useMouseAllowed;
                c.useTouch = enable && useTouchAllowed;
                c.useKeyboard = enable && useKeyboardAllowed;
                c.useController = enable && useControllerAllowed;
        }
        }

        /// <summary>
        /// A second UIManager destroys only this component, not its GameObject; the first one is
        /// kept, persisted across scenes and given its layer's camera.
        /// </summary>
        protected virtual void Awake()
        {
            if (_instance != null)
            {
                Destroy(this);
            }
            else
            {
                _instance = this;

              PersistenceManager.PersistObject(gameObject);
                _uiManagerCamera = FindCamera(gameObject);
            }
        }

        /// <summary>
        /// Listeners are added on enable and removed on disable, so a disabled manager ignores
        /// scene-loading events.
        /// </summary>
        private void OnEnable()
        {
            this.AddListener<OnLoadingSceneStarting>(LoadingSceneStarting);
            this.AddListener<OnLoadingSceneFinished>(LoadingSceneFinished);
        }

        private void OnDisable()
        {
            this.RemoveListener<OnLoadingSceneStarting>(LoadingSceneStarting);
            this.RemoveListener<OnLoadingSceneFinished>(LoadingSceneFinished);
        }

      /// <summary>
      /// The object is looked up under its current group; an object already removed or never
      /// registered is ignored.
      /// </summary>
      protected virtual void OnUISystemObjectClose(UISystemObject uiObject)
      {
        if (!_groupToUIObjects.ContainsKey(uiObject.group))
        {
          return;
        }

        if (_groupToUIObjects[uiObject.group].Contains(uiObject))
        {
          _groupToUIObjects[uiObject.group].Remove(uiObject);
        }
      }

      /// <summary>
      /// Tweening is off for every tracked object from the start of a scene load until it finishes.
      /// </summary>
      private void LoadingSceneStarting(object sender, BaseEvent baseEvent)
        {
            SetCanUseTweeningState(false);
        }

        private void LoadingSceneFinished(object sender, BaseEvent baseEvent)
        {
            SetCanUseTweeningState(true);
        }

        private void SetCanUseTweeningState(bool enabled)
        {
            foreach (List<UISystemObject> uiObjects in _groupToUIObjects.Values)
            {
                foreach (UISystemObject uiObject in uiObjects)
                {
                    uiObject.canUseTweening = enabled;
                }
            }
        }
    }
}
