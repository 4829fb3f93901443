using System;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.NGUIHandlers
{
    /// <summary>
    /// Finds the NGUI anchor of a camera for an Anchor2D, making it on first use.
    /// </summary>
    public static class UIAnchorWrapper
    {
        /// <summary>
        /// The anchors are children of the camera, on its layer, one for each side of its view; a
        /// new anchor is placed at once.
        /// </summary>
        public static Transform GetAnchorTransform(Anchor2D anchor2D, Camera camera)
        {
            // Anchor2D and UIAnchor.Side name the same nine points.
            var side = (UIAnchor.Side)Enum.Parse(typeof(UIAnchor.Side), anchor2D.ToString());
            foreach (UIAnchor existingAnchor in camera.GetComponentsInChildren<UIAnchor>(true))
            {
                if (existingAnchor.side == side && existingAnchor.uiCamera == camera)
                {
                    return existingAnchor.transform;
                }
            }

            var anchorObject = new GameObject(string.Format("Anchor - {0}", side));
            anchorObject.layer = camera.gameObject.layer;
            anchorObject.transform.SetParent(camera.transform, false);
            var anchor = anchorObject.AddComponent<UIAnchor>();
            anchor.uiCamera = camera;
            anchor.side = side;
            anchor.Update();
            return anchorObject.transform;
        }
    }
}
