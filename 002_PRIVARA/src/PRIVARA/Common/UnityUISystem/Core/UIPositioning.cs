/*
 * Tracks UI objects for one orthographic camera per group. For each object it keeps an on-screen
 * position, an off-screen position just past one edge of the camera view, and a place in one of
 * eleven per-depth stacks. The stack order sets NGUI panel depths, so the object activated last in
 * a depth is drawn above the others there. Moving an object on or off screen tweens it, or snaps
 * it, between its two stored positions. Activation and removal both unstack down to the object,
 * take it out, and restack the rest with their depths recomputed.
 */
using System.Collections.Generic;
using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.Core
{
    public class UIPositioning
    {
        /// <summary>
        /// A depth index from 0 to 10 selects a stack; a panel at depth d gets d*100000 plus 1000
        /// for each object below it, so depth 3 starts at 300000 and holds 100 objects before
        /// leaving its range.
        /// </summary>
        public const int LAYER_DEPTH_COUNT = 11;
        protected const int LAYER_DEPTH_MULTIPLIER = 100000;
        protected const int LAYER_DEPTH_DELTA = 1000;

        protected UnityEngine.Camera _uiCamera;
        protected Bounds _cameraBounds;
        protected float _zSize;

        /// <summary>
        /// Current record per object; the stacks hold struct copies, so AdjustObjectPositioning
        /// rereads this map instead of trusting a stacked copy.
        /// </summary>
        protected Dictionary<GameObject, ObjectPosition> _gameObjectToObjectPosition = new Dictionary<GameObject, ObjectPosition>();
        /// <summary>
        /// Indexed by layer depth; the top of each stack is the object activated most recently at
        /// that depth.
        /// </summary>
        protected List<Stack<ObjectPosition>> _objectPositions = new List<Stack<ObjectPosition>>(LAYER_DEPTH_COUNT);

        protected struct ObjectPosition
        {
            public Vector3 position;
            public Bounds bounds;
            public GameObject gameObject;
            public OffScreenTransition offScreen;
            public int layerDepth;
        }

        public enum OffScreenTransitionType
        {
            None,
            Top,
            Bottom,
            Left,
            Right
        }

        protected struct OffScreenTransition
        {
            public Vector3 position;
            public OffScreenTransitionType type;
            public float time;
        }

        private UIPositioning(UnityEngine.Camera uiCamera, float zOffset, float zSize)
        {
            if (!uiCamera.isOrthoGraphic)
            {
                throw new System.Exception("Camera must be orthographic.");
            }

            // Capacity equals LAYER_DEPTH_COUNT, so this adds exactly eleven empty stacks, and any
            // depth outside 0 to 10 throws when a stack is indexed.
            for (int i = 0; i < _objectPositions.Capacity; ++i)
            {
                _objectPositions.Add(new Stack<ObjectPosition>());
            }

            _uiCamera = uiCamera;
            _zSize = zSize;
            ScreenAdjustmentHandler();
        }

      protected static Dictionary<UISystemObject.GroupType, UIPositioning> _groupToInstance = new Dictionary<UISystemObject.GroupType, UIPositioning>();
      /// <summary>
      /// The camera argument is used only when the group has no instance, or when the instance's
      /// camera has been destroyed; zSize is far minus near clip, so near 0.3 and far 1000 give
      /// 999.7.
      /// </summary>
      public static UIPositioning Instance(UnityEngine.Camera uiCamera, UISystemObject.GroupType groupType)
        {
            if (!_groupToInstance.ContainsKey(groupType))
            {
                float zSize = uiCamera.farClipPlane - uiCamera.nearClipPlane;
                _groupToInstance.Add(groupType, new UIPositioning(uiCamera, 0, zSize));
            }
            else if (_groupToInstance[groupType]._uiCamera == null)
            {
                float zSize = uiCamera.farClipPlane - uiCamera.nearClipPlane;
                _groupToInstance[groupType] = new UIPositioning(uiCamera, 0, zSize);
            }

            return _groupToInstance[groupType];
        }

        public virtual void InitializeObjectPosition(GameObject gameObject, Bounds worldBounds, int layerDepth, OffScreenTransitionType offScreenEffect, float time)
        {
            ObjectPosition position;

            // The first registration keeps these world bounds for good; later calls update the
            // effect and time but never the bounds.
            if (!_gameObjectToObjectPosition.ContainsKey(gameObject))
            {
                position = new ObjectPosition
                {
                    position = gameObject.transform.position,
                    bounds = worldBounds,
                    gameObject = gameObject,
                    offScreen = new OffScreenTransition
                    {
                        position = gameObject.transform.position,
                        type = offScreenEffect,
                        time = time
                    },
                    layerDepth = layerDepth
                };

                _gameObjectToObjectPosition.Add(gameObject, position);
            }

            //modify to update changing UI position
            position = _gameObjectToObjectPosition[gameObject];
            position.offScreen.type = offScreenEffect;
            position.offScreen.time = time;

            // The entry exists by now, so ActivateObject stacks the object and sets its panel
            // depth and z instead of calling back here; the local copy predates that, so
            // layerDepth is written again below.
            ActivateObject(gameObject, layerDepth);
            position.layerDepth = layerDepth;


            // Read after activation, so the on-screen position carries the z set by
            // AdjustObjectPositioning; the off-screen position starts from it with one axis pushed
            // outside.
            position.position = gameObject.transform.position;
            position.offScreen.position = position.position;

            switch (offScreenEffect)
            {
                case OffScreenTransitionType.Top:
                    // Puts the centre half the object's height past the view's top edge, just out
                    // of sight; a view max y of 5 and extents.y of 1.5 give 6.5. With None, the
                    // off-screen position equals the on-screen one.
                    position.offScreen.position.y = _cameraBounds.max.y + (position.bounds.extents.y);
                    break;
                case OffScreenTransitionType.Bottom:
                    position.offScreen.position.y = _cameraBounds.min.y - (position.bounds.extents.y);
                    break;
                case OffScreenTransitionType.Left:
                    position.offScreen.position.x = _cameraBounds.min.x - (position.bounds.extents.x);
                    break;
                case OffScreenTransitionType.Right:
                    position.offScreen.position.x = _cameraBounds.max.x + (position.bounds.extents.x);
                    break;
            }

            // The edited copy replaces the stored record, including the layerDepth set above.
            _gameObjectToObjectPosition[gameObject] = position;
        }

        public virtual bool MoveObjectOnScreen(GameObject gameObject, bool canUseTweening = true)
        {
            if (!_gameObjectToObjectPosition.ContainsKey(gameObject))
            {
                return false;
            }

            ObjectPosition position = _gameObjectToObjectPosition[gameObject];

            // Returns false when the object already sits exactly at its stored on-screen position,
            // so a repeated call does nothing.
            if (gameObject.transform.position != position.position)
            {
                if (canUseTweening)
                {
                    // The z is snapped to the stored value first, so the tween moves only x and y.
                    var z = gameObject.transform.position;
                    z.z = position.position.z;
                    gameObject.transform.position = z;
                    
                    Conversion.TweenTo(gameObject.transform, position.position, position.offScreen.time, EaseType.linear, false, gameObject, "ObjectOnScreen");
                }
                else
                {
                    gameObject.transform.position = position.position;
                    // The snap path sends the same message name the tween is given, and a missing
                    // receiver is not an error.
                    gameObject.SendMessage("ObjectOnScreen", SendMessageOptions.DontRequireReceiver);
                }

                return true;
            }

            return false;
        }

        public virtual bool MoveObjectOffScreen(GameObject gameObject, bool canUseTweening = true)
        {
            if (!_gameObjectToObjectPosition.ContainsKey(gameObject))
            {
                return false;
            }

            ObjectPosition position = _gameObjectToObjectPosition[gameObject];

            // Returns false for an unknown object or one already at its off-screen position.
            if (gameObject.transform.position != position.offScreen.position)
            {
                if (canUseTweening)
                {
                    Vector3 offScreenPosition = position.offScreen.position;
                    // The tween keeps the object's current z, while the snap below uses the stored
                    // off-screen z.
                    offScreenPosition.z = gameObject.transform.position.z;

                    Conversion.TweenTo(gameObject.transform, offScreenPosition, position.offScreen.time, EaseType.linear, false, gameObject, "ObjectOffScreen");
                }
                else
                {
                    gameObject.transform.position = position.offScreen.position;
                    gameObject.SendMessage("ObjectOffScreen", SendMessageOptions.DontRequireReceiver);
                }

                return true;
            }

            return false;
        }

        public virtual void ActivateObject(GameObject gameObject, int layerDepth)
        {
            if (!_gameObjectToObjectPosition.ContainsKey(gameObject))
            {
                // An unknown object is registered with no off-screen effect and zero time;
                // InitializeObjectPosition calls back here, and that second call takes the
                // stacking path.
                PRIVARADebug.Log("UIPositioning.ActivateObject", LogLevel.Info, "Object {0} activated without proper initialization; could be wrong positioned and will miss off screen transition", gameObject.name);
                InitializeObjectPosition(gameObject, gameObject.transform.GetWorldTransformBounds(), layerDepth, OffScreenTransitionType.None, 0);
                return;
            }

            var objectsToAdjust = _objectPositions[layerDepth];
            ObjectPosition objectToActivate = _gameObjectToObjectPosition[gameObject];
            // On a depth change, RemoveObject takes the object out of its old stack and also drops
            // its map entry, so the entry is put back before the new stack is searched.
            if (objectToActivate.layerDepth != layerDepth)
            {
                RemoveObject(gameObject);
                _gameObjectToObjectPosition.Add(gameObject, objectToActivate);
            }
            Stack<ObjectPosition> tempStack = new Stack<ObjectPosition>();

            // Pops this depth's stack into tempStack until the object has been moved, which leaves
            // it on top of tempStack if it was present.
            TransferStackedObjects(ref objectsToAdjust, ref tempStack, obj => obj.gameObject == objectToActivate.gameObject);

            ObjectPosition tempObjectPosition = _gameObjectToObjectPosition[gameObject];
            tempObjectPosition.layerDepth = layerDepth;
            _gameObjectToObjectPosition[gameObject] = tempObjectPosition;

            // If the stack ran empty and tempStack's top is another object or nothing, the object
            // was not stacked here and its map record is used; otherwise it is popped off
            // tempStack.
            ObjectPosition gameObjectPos = (objectsToAdjust.Count == 0 && (tempStack.Count == 0 || tempStack.Peek().gameObject != objectToActivate.gameObject)) ? _gameObjectToObjectPosition[gameObject] : tempStack.Pop();

            // Objects that were above it go back in their old order with fresh depths, then the
            // object goes on top; bottom-to-top A, B, C at depth 2, activating A, gives B, C, A at
            // 200000, 201000, 202000.
            TransferStackedObjectsWithAdjustments(ref tempStack, ref objectsToAdjust, AdjustObjectPositioning);
            objectsToAdjust.Push(AdjustObjectPositioning(gameObjectPos));
        }

        public virtual void RemoveObject(GameObject gameObject)
        {
            if (!_gameObjectToObjectPosition.ContainsKey(gameObject))
            {
                return;
            }

            ObjectPosition objectToBeRemoved = _gameObjectToObjectPosition[gameObject];
            _gameObjectToObjectPosition.Remove(gameObject);

            var objectsToAdjust = _objectPositions[objectToBeRemoved.layerDepth];
            Stack<ObjectPosition> tempStack = new Stack<ObjectPosition>();

            // Same search as in ActivateObject, over the stack of the depth stored for the object.
            TransferStackedObjects(ref objectsToAdjust, ref tempStack, obj => obj.gameObject == objectToBeRemoved.gameObject);

            // Not found: everything goes back unchanged, since a condition that is never true
            // transfers every item.
            if (objectsToAdjust.Count == 0 && (tempStack.Count == 0 || tempStack.Peek().gameObject != objectToBeRemoved.gameObject))
            {
                TransferStackedObjects(ref tempStack, ref objectsToAdjust, obj => false);
                    // Means just transfer, no condition
            }
            else
            {
                // Found: the object is discarded, and the objects above it are restacked with
                // recomputed depths, closing the gap.
                tempStack.Pop();
                TransferStackedObjectsWithAdjustments(ref tempStack, ref objectsToAdjust, AdjustObjectPositioning);
            }
        }

        protected virtual void ScreenAdjustmentHandler()
        {
            // The view's world width and height come from mapping the screen's bottom-left and
            // top-right pixels; an orthographic size of 5 at 16:9 gives height 10 and width about
            // 17.8.
            float width = _uiCamera.ScreenToWorldPoint(new Vector3(_uiCamera.pixelWidth, _uiCamera.pixelHeight, 0f)).x - _uiCamera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f)).x;
            float height = _uiCamera.ScreenToWorldPoint(new Vector3(_uiCamera.pixelWidth, _uiCamera.pixelHeight, 0f)).y - _uiCamera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f)).y;

            Vector3 center = _uiCamera.transform.position;
            // The bounds are centred on the camera in x and y and halfway through the clip range
            // in z.
            center.z = _uiCamera.nearClipPlane + (_zSize / 2);
            _cameraBounds = new Bounds(center, new Vector3(width, height, _zSize));
        }

        protected virtual ObjectPosition AdjustObjectPositioning(ObjectPosition objectPosition)
        {
            // A record whose object has been destroyed is returned unchanged and is pushed back as
            // it is.
            if (objectPosition.gameObject == null)
            {
                return objectPosition;
            }

            if (_uiCamera == null)
            {
                PRIVARADebug.Log("UIPositioning.AdjustObjectPositioning", LogLevel.Info, "The uicamera is null!");
                return objectPosition;
            }

            // The stacked copy is replaced by the map's current record, so only its gameObject is
            // used.
            objectPosition = _gameObjectToObjectPosition[objectPosition.gameObject];

            if (objectPosition.gameObject == null)
            {
                PRIVARADebug.Log("UIPositioning.AdjustObjectPositioning", LogLevel.Info, "The game object associated to ObjectPosition is null!");
                return objectPosition;
            }

            UIPanel panel = objectPosition.gameObject.GetComponent<UIPanel>();

            if (panel == null)
            {
                // Panel depth is the only ordering this class sets, so every tracked object must
                // carry a UIPanel.
                throw new System.NotImplementedException("To avoid depth problems (i.e. wrong rendering order), add a UIPanel to the same game object of the UISystemObject component.");
            }

           

            var objectsToAdjust = _objectPositions[objectPosition.layerDepth];

            // The depth comes from the stack the object is about to join: an empty stack gives the
            // depth's base, otherwise the top panel's depth plus 1000.
            if (objectsToAdjust.Count == 0)
            {
                // No need to save since default is 0 most times.
                panel.depth = objectPosition.layerDepth * LAYER_DEPTH_MULTIPLIER;
            }
            else if (!objectsToAdjust.Contains(objectPosition)) // if there is any to adjust
            {
                ObjectPosition peekObjectPosition = objectsToAdjust.Peek();
                UIPanel peekPanel = peekObjectPosition.gameObject.GetComponent<UIPanel>();

                panel.depth = peekPanel.depth + LAYER_DEPTH_DELTA;
            }

            // Only logs an error when the depth leaves [d*100000, (d+1)*100000); for example, the
            // 101st object at depth 2 would get 300000.
            if (!(objectPosition.layerDepth * LAYER_DEPTH_MULTIPLIER <= panel.depth && panel.depth < (objectPosition.layerDepth + 1) * LAYER_DEPTH_MULTIPLIER))
            {
                Debug.LogError(string.Format("The UI {0} depth {1} is out of the logical depth bounds [{2},{3}[.", objectPosition.gameObject.name, panel.depth, objectPosition.layerDepth * LAYER_DEPTH_MULTIPLIER, (objectPosition.layerDepth + 1) * LAYER_DEPTH_MULTIPLIER), objectPosition.gameObject);
            }

            // Every object gets the same z, the camera's z plus half the clip range; a camera at
            // -10 with near 0.3 and far 20.3 gives z 0, and both stored positions take it too.
            float zPosition = _uiCamera.transform.position.z + ((_uiCamera.farClipPlane - _uiCamera.nearClipPlane) / 2);

            Vector3 gameObjectPosition = objectPosition.gameObject.transform.position;
            gameObjectPosition.z = zPosition;
            objectPosition.position.z = zPosition;
            objectPosition.offScreen.position.z = zPosition;
            objectPosition.gameObject.transform.position = gameObjectPosition;

            //save objectPosition changes
            _gameObjectToObjectPosition[objectPosition.gameObject] = objectPosition;

            return objectPosition;
        }

        /// <summary>
        /// Moves items one by one and stops right after moving the first match, so the match ends
        /// on top of stackTo; the order is reversed, and a condition that is never true moves
        /// everything.
        /// </summary>
        protected virtual void TransferStackedObjects<T>(ref Stack<T> stackFrom, ref Stack<T> stackTo, System.Func<T, bool> condition)
        {
            while (stackFrom.Count > 0)
            {
                stackTo.Push(stackFrom.Pop());

                if (condition(stackTo.Peek()))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Moves every item through adjust; moving back from a temporary stack reverses the
        /// reversal, restoring the original order.
        /// </summary>
        protected virtual void TransferStackedObjectsWithAdjustments<T>(ref Stack<T> stackFrom, ref Stack<T> stackTo, System.Func<T, T> adjust)
        {
            while (stackFrom.Count > 0)
            {
                stackTo.Push(adjust(stackFrom.Pop()));
            }
        }
    }
}
