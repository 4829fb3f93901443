/*
 * Moves and scales a layer along a path derived from a Parallax2DBase, so layers at different
 * depths shift by different amounts. RecalculatePath starts from the object's current local
 * position and scale. For each base segment it adds that segment's displacement and scale change,
 * scaled by RelativeDepth, and caches the results in serialized lists. Playback mirrors the base:
 * Update starts the next segment once both iTween tweens have completed and, when NeedsFsm is set,
 * once PlayNext has been raised. It reuses the base's durations and easing. FetchBase finds the
 * base when needed and copies its NeedsFsm.
 */
using System;
using System.Collections.Generic;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

namespace PRIVARA.iBook.Parallax2D
{
    /**    Parallax2DChild follows the path of its Parallax2DBase and derives its own displacement
     *    and scale from it. RelativeDepth determines how heavily it is displaced and scaled
     *    relative to the base.
     */
    [AddComponentMenu("Parallax2D/Parallax2DChild")]
    public class Parallax2DChild : MonoBehaviour
    {
        public Parallax2DBase Base;

        public bool PlayNext = false;

        /// <summary>
        /// Acts as a percentage with its sign reversed. A depth of 100 moves the layer by the base
        /// step in the opposite direction (-0.01*100 = -1), and a depth of -100 moves it with the
        /// base.
        /// </summary>
        public int RelativeDepth;
        public bool NeedsFsm = false;

        private bool _isRunningLateral;
        private bool _isRunningScale;
        /// <summary>
        /// Same meaning as the base's NextNodeIndex, but bounded by the cached _nodes list.
        /// </summary>
        private int _nextNodeIndex = 1;
        /// <summary>
        /// Serialized, so a path computed in the editor is saved with the object.
        /// </summary>
        [SerializeField]
        private List<Vector3> _nodes = new List<Vector3>();
        [SerializeField]
        private List<Vector3> _scales = new List<Vector3>();

        private void Animate()
        {
            // Snaps to the cached start of the segment before tweening toward the next cached
            // entry.
            transform.localPosition = _nodes[_nextNodeIndex - 1];
            transform.localScale = _scales[_nextNodeIndex - 1];

            Vector3 nextNode = _nodes[_nextNodeIndex];
            Vector3 nextScale = _scales[_nextNodeIndex];
            // Durations are indexed by child segment, which matches the base because
            // RecalculatePath builds one entry per base segment.
            iTween.MoveTo(
                        gameObject,
                        iTween.Hash(
                            "isLocal", true,
                            "time", Base.TimeInSeconds[_nextNodeIndex - 1],
                            "position", nextNode,
                            "easetype", Base.EaseType,
                            "oncomplete", "StopLateralParallax"
                                )
                        );

            iTween.ScaleTo(
                           gameObject,
                           iTween.Hash(
                               "time", Base.TimeInSeconds[_nextNodeIndex - 1],
                               "scale", nextScale,
                               "easetype", Base.EaseType,
                               "oncomplete", "StopScaleParallax"
                                   )
                           );

            _isRunningLateral = true;
            _isRunningScale = true;
        }

        private void Awake()
        {
            _nextNodeIndex = 1;
            Preview(1, 0.0f);
        }

        public Vector3 ChildDisplacement(int nextTo)
        {
            // A RelativeDepth of 50 with a base step of (4,2) gives (-2,-1,0).
            return -0.01f * RelativeDepth * Base.BaseDisplacement(nextTo);
        }

        public Vector3 ChildScaleChange(int nextTo)
        {
            float resultant;
            // A growing base scale on a negative-depth layer uses a factor of 2; every other case
            // uses 0.5. Depth -50 with base change 0.5 gives 0.5, and depth 50 gives -0.125.
            if (Base.BaseScaleChange(nextTo).x > 0 && RelativeDepth < 0)
            {
                resultant = -(float)RelativeDepth / 100.0f * 2.0f * Base.BaseScaleChange(nextTo).x;
            }
            else
            {
                resultant = -(float)RelativeDepth / 100.0f * 0.5f * Base.BaseScaleChange(nextTo).x;
            }

            return new Vector3(resultant, resultant, 0.0f);
        }

        public void FetchBase(Parallax2DBase parallaxBase)
        {
            // A null argument falls back to the first Parallax2DBase found under this object's
            // root.
            Base = parallaxBase ?? transform.root.gameObject.GetComponentInChildren<Parallax2DBase>();

            if (Base == null)
            {
                PRIVARADebug.Log(LogLevel.Debug, "Parallax2DBase not found in this object tree. Ensure it exists.");
                return;
            }

            // Rebuilds from the current transform, so calling it mid-animation bases the path on
            // wherever the object is at that moment.
            RecalculatePath();
            // NeedsFsm is copied only here, so later changes on the base are not followed.
            NeedsFsm = Base.NeedsFsm;
        }


        public void Preview(int nextNode, float fraction)
        {
            // Checked before any base lookup, so an empty cached path never triggers FetchBase.
            if (nextNode >= _nodes.Count || nextNode <= 0)
            {
                return;
            }

            if (Base == null)
            {
                FetchBase(null);
                if (Base == null)
                {
                    return;
                }
            }

            Vector3 displacement = ChildDisplacement(nextNode);
            displacement *= fraction;

            Vector3 scaleChange = ChildScaleChange(nextNode);
            scaleChange *= fraction;

            transform.localPosition = _nodes[nextNode - 1] + displacement;
            transform.localScale = _scales[nextNode - 1] + scaleChange;
        }

        public void RecalculatePath()
        {
            // Entry i of both lists is node i. Child segment i uses base segment i+1.
            _nodes.Clear();
            _scales.Clear();
            _nodes.Add(transform.localPosition);
            _scales.Add(transform.localScale);

            // Both lists end with Base.Nodes.Count entries. An empty base list leaves only the
            // start entries. Base.Scales must be at least as long as Base.Nodes, or
            // ChildScaleChange throws.
            for (int i = 0; i < Base.Nodes.Count - 1; i++)
            {
                // With a start scale of (1,1,1), RelativeDepth 50 and base scales going from 1 to
                // 1.5, the next entry is (0.875,0.875,1).
                _scales.Add(_scales[i] + ChildScaleChange(i + 1));
                _nodes.Add(_nodes[i] + ChildDisplacement(i + 1));
            }
        }

        private void StopLateralParallax()
        {
            _isRunningLateral = false;
        }

        private void StopScaleParallax()
        {
            _isRunningScale = false;
        }

        private void Update()
        {
            bool allCondsMet = PlayNext || !NeedsFsm;

            if (!_isRunningLateral && !_isRunningScale && allCondsMet && _nextNodeIndex < _nodes.Count)
            {
                Animate();
                _nextNodeIndex++;
                PlayNext = false;
            }
        }
    }
}
