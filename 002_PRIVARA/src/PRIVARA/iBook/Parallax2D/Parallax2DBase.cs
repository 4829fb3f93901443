/*
 * Moves and scales its object along a list of 2D waypoints with iTween, one segment at a time.
 * Nodes, Scales and TimeInSeconds are parallel lists: node i has uniform scale Scales[i], and
 * segment i, from node i to node i+1, lasts TimeInSeconds[i] seconds. Update starts the next
 * segment once both tweens of the previous one have reported completion through iTween's
 * oncomplete messages. When NeedsFsm is set, it also waits for PlayNext. Preview places the object
 * part way along a segment without tweening. Each enabled instance registers in the static Paths
 * table under its lowercased PathName, and Parallax2DChild reads its lists and easing.
 */
using System.Collections.Generic;
using System;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

namespace PRIVARA.iBook.Parallax2D
{
    [AddComponentMenu("Parallax2D/Parallax2DBase")]
    public class Parallax2DBase : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances. The first object registered under a name keeps it, and nothing
        /// here removes entries.
        /// </summary>
        public static Dictionary<string, Parallax2DBase> Paths = new Dictionary<string, Parallax2DBase>();

        public bool IsInitialized;
        public bool IsAnimatingLateral;
        public bool IsAnimatingScale;
        public bool PlayNext;
        /// <summary>
        /// When false, segments play back to back. When true, each segment waits for PlayNext to be
        /// set.
        /// </summary>
        public bool NeedsFsm = false;

        public iTween.EaseType EaseType = iTween.EaseType.easeInOutExpo;
        public string InitialName = String.Empty;
        public bool IsPathVisible = true;
        /// <summary>
        /// Index of the node the next segment heads to. A value of 1 means the first segment, from
        /// node 0 to node 1.
        /// </summary>
        public int NextNodeIndex = 1;
        public List<Vector2> Nodes = new List<Vector2>();
        public Color PathColor = Color.cyan;
        public string PathName = String.Empty;
        public List<float> Scales = new List<float>();
        public List<int> TimeInSeconds = new List<int>();

        private void Animate()
        {
            // Snaps to the segment's start node and scale first, so every segment begins exactly
            // at node NextNodeIndex-1.
            transform.localPosition = Nodes[NextNodeIndex - 1];
            transform.localScale = new Vector3(Scales[NextNodeIndex - 1], Scales[NextNodeIndex - 1], 1f);

            Vector3 nextNode = Nodes[NextNodeIndex];
            Vector3 nextScale = new Vector3(Scales[NextNodeIndex], Scales[NextNodeIndex], 1f);
            // The oncomplete names must match the private methods below, which iTween invokes by
            // message.
            iTween.MoveTo(
                        gameObject,
                        iTween.Hash(
                            "isLocal", true,
                            "time", TimeInSeconds[NextNodeIndex - 1],
                            "position", nextNode,
                            "easetype", EaseType,
                            "oncomplete", "StopLateralParallax"
                                )
                        );

            iTween.ScaleTo(
                           gameObject,
                           iTween.Hash(
                               "time", TimeInSeconds[NextNodeIndex - 1],
                               "scale", nextScale,
                               "easetype", EaseType,
                               "oncomplete", "StopScaleParallax"
                                   )
                           );

            // Update starts nothing more until both completion callbacks have cleared these flags.
            IsAnimatingLateral = true;
            IsAnimatingScale = true;
        }

        private void Awake()
        {
            NextNodeIndex = 1;
            // Places the object at node 0 with scale Scales[0]. With fewer than two nodes, Preview
            // returns and the transform is left as it is.
            Preview(1, 0.0f);
        }

        public Vector3 BaseDisplacement(int nextTo)
        {
            // The valid range is 1 to Count-1, because each step needs a previous node. With nodes
            // (0,0) and (4,2), BaseDisplacement(1) is (4,2,0).
            if (nextTo >= Nodes.Count || nextTo <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return Nodes[nextTo] - Nodes[nextTo - 1];
        }

        public Vector3 BaseScaleChange(int nextScaleChange)
        {
            if (nextScaleChange >= Scales.Count || nextScaleChange <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Only the scale list's single value is used, copied to x and y, with z left at 0.
            // Scales 1 then 1.5 give (0.5,0.5,0).
            return new Vector3(Scales[nextScaleChange] - Scales[nextScaleChange - 1],
                Scales[nextScaleChange] - Scales[nextScaleChange - 1], 0.0f);
        }


        private void OnDrawGizmosSelected()
        {
            if (IsPathVisible)
            {
                Vector3[] pathArr = new Vector3[Nodes.Count];
                for (int i = 0; i < Nodes.Count; i++)
                {
                    pathArr[i] = Nodes[i];
                }

                iTween.DrawPath(pathArr, PathColor);
            }
        }

        private void OnEnable()
        {
            // Keys are lowercased, so names that differ only in case share one entry.
            if (!Paths.ContainsKey(PathName.ToLower()))
            {
                Paths.Add(PathName.ToLower(), this);
            }
        }

        public void Preview(int nextNode, float fraction)
        {
            // Only Nodes is checked here. Scales needs at least as many entries, or
            // BaseScaleChange throws.
            if (nextNode >= Nodes.Count || nextNode <= 0)
            {
                return;
            }

            Vector3 displacement = BaseDisplacement(nextNode);
            displacement *= fraction;

            Vector3 scaleChange = BaseScaleChange(nextNode);
            scaleChange *= fraction;

            // The fraction is not clamped. With nodes (0,0) to (4,2), scales 1 to 1.5 and a
            // fraction of 0.5, the result is position (2,1) and scale (1.25,1.25,1).
            transform.localPosition = (Vector3)Nodes[nextNode-1] + displacement;
            transform.localScale = new Vector3(Scales[nextNode - 1], Scales[nextNode - 1], 1f) + scaleChange;
        }

        private void StopLateralParallax()
        {
            IsAnimatingLateral = false;
        }

        private void StopScaleParallax()
        {
            IsAnimatingScale = false;
        }

        private void Update()
        {
            bool allCondMet = PlayNext || !NeedsFsm;
            // Stops once the last segment has started. Each segment consumes one PlayNext.
            if (!IsAnimatingLateral && !IsAnimatingScale && allCondMet && NextNodeIndex < Nodes.Count)
            {
                Animate();
                // Incremented after Animate, which reads the index from before the increment.
                NextNodeIndex++;
                PlayNext = false;
            }
        }
    }
}
