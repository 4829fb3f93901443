using System.Collections.Generic;
using PRIVARA.Common.UnityHelpers.Extensions;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.Core
{
    /// <summary>
    /// Transform helpers of the UI system: collecting the components under a transform, naming a
    /// transform by its path, placing a transform by a pivot of its bounds, and tweening it.
    /// </summary>
    public static class UITransform
    {
        public enum PivotPoint
        {
            TopLeft,
            Top,
            TopRight,
            Left,
            Center,
            Right,
            BottomLeft,
            Bottom,
            BottomRight
        }

        /// <summary>
        /// Maps each GameObject under myTransform, itself and inactive ones included, to its first
        /// T component.
        /// </summary>
        public static void StoreChildComponents<T>(Transform myTransform, ref Dictionary<GameObject, T> dictionaryVariable) where T : Component
        {
            foreach (T component in myTransform.GetComponentsInChildren<T>(true))
            {
                if (!dictionaryVariable.ContainsKey(component.gameObject))
                {
                    dictionaryVariable.Add(component.gameObject, component);
                }
            }
        }

        /// <summary>
        /// Maps each GameObject under myTransform, itself and inactive ones included, to all its T
        /// components.
        /// </summary>
        public static void StoreChildComponents<T>(Transform myTransform, ref Dictionary<GameObject, List<T>> dictionaryVariable) where T : Component
        {
            foreach (T component in myTransform.GetComponentsInChildren<T>(true))
            {
                List<T> components;
                if (!dictionaryVariable.TryGetValue(component.gameObject, out components))
                {
                    components = new List<T>();
                    dictionaryVariable.Add(component.gameObject, components);
                }
                components.Add(component);
            }
        }

        /// <summary>
        /// The names from below ancestorTransform down to myTransform, joined by '/'; with no
        /// ancestor the path starts at the root.
        /// </summary>
        public static string GetTransformPath(Transform myTransform, Transform ancestorTransform = null)
        {
            string path = myTransform.name;
            for (Transform parent = myTransform.parent; parent != null && parent != ancestorTransform; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            return path;
        }

        /// <summary>
        /// Measures the bounds of myTransform and its children at the world origin, then places it
        /// by them.
        /// </summary>
        public static void SetToPivotPositionAtPoint(this Transform myTransform, Vector3 pivotPoint, PivotPoint pivotType, bool isRelativePosition = true)
        {
            Vector3 position = myTransform.position;
            myTransform.position = Vector3.zero;
            Bounds bounds = myTransform.GetWorldTransformBounds();
            myTransform.position = position;

            SetToPivotPositionAtPoint(myTransform, bounds, pivotPoint, pivotType, isRelativePosition);
        }

        /// <summary>
        /// Moves myTransform in x and y so that the pivot of its bounds, measured with the transform
        /// at the world origin, sits at pivotPoint: a world point, or an offset from the parent's
        /// position when isRelativePosition is true. For example, with bounds from (0, -2) to (4, 0)
        /// and the TopRight pivot, a point (10, 10) puts the transform at (6, 10).
        /// </summary>
        public static void SetToPivotPositionAtPoint(this Transform myTransform, Bounds bounds, Vector3 pivotPoint, PivotPoint pivotType, bool isRelativePosition = true)
        {
            if (isRelativePosition && myTransform.parent != null)
            {
                pivotPoint += myTransform.parent.position;
            }

            // The enum runs row by row from the top left, so the column gives x and the row gives y.
            int column = (int)pivotType % 3;
            int row = (int)pivotType / 3;
            float pivotX = bounds.min.x + bounds.size.x * column / 2f;
            float pivotY = bounds.max.y - bounds.size.y * row / 2f;
            myTransform.position = new Vector3(pivotPoint.x - pivotX, pivotPoint.y - pivotY, myTransform.position.z);
        }

        /// <summary>
        /// Tweens the position of myTransform with iTween; when the tween ends, onCompleteMethodName
        /// is sent with args to targetCallback, or to myTransform's GameObject when that is null.
        /// </summary>
        public static void TweenTo(Transform myTransform, Vector3 tweenPoint, float tweenTime, iTween.EaseType tweenType, bool isRelativePosition = true,
            GameObject targetCallback = null, string onCompleteMethodName = null, object args = null)
        {
            iTween.MoveTo(myTransform.gameObject, iTween.Hash("position", tweenPoint, "time", tweenTime, "easetype", tweenType, "islocal", isRelativePosition,
                "oncomplete", onCompleteMethodName, "oncompletetarget", targetCallback, "oncompleteparams", args));
        }
    }
}
