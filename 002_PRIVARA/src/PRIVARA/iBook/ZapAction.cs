/*
 * PlayMaker action that aims a lightning object at the state's owner. It rotates the pivot so the
 * bolt points there, scales its x so the bolt's tip reaches that point, and increments the child
 * Zapper's zap count.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace PRIVARA.iBook
{
    [ActionCategory("GameObject")]
    public class ZapAction : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Lightning animation object to stretch to here.")]
        public GameObject LightningObjectPivot;

        public override void OnEnter()
        {
            if (LightningObjectPivot != null)
            {
                Vector3 to = (Owner.transform.position + new Vector3(0f, 0.1f, 0f));
                Vector3 from = LightningObjectPivot.transform.position;

                // 57.29578 is degrees per radian. Atan2 of (dx, dy) gives a heading measured from
                // +Y toward +X, and the same is done for the pivot's right vector, so their
                // difference is the turn needed.
                float angleDiff = 57.29578f * Mathf.Atan2(to.x - from.x, to.y - from.y);
                // angle currently set for lightning
                float angle = 57.29578f*Mathf.Atan2(LightningObjectPivot.transform.right.x, LightningObjectPivot.transform.right.y);


                LightningObjectPivot.transform.RotateAround(LightningObjectPivot.transform.position, new Vector3(0, 0, -1),
                                                            angleDiff - angle);

                Zapper zapper = LightningObjectPivot.GetComponentInChildren<Zapper>();

                Vector3 targetScreenCorner = zapper.CurrentPositionEdge;
                float desiredMagnitude = Vector3.Magnitude(to - from);
                float currentMagnitude = Vector3.Magnitude(targetScreenCorner - from);
                Vector3 newScale = LightningObjectPivot.transform.localScale;

                // Example: a target 4 units away, a tip currently 2 units away and an x scale of
                // 1.5 give a new x scale of 3.
                float newX = (desiredMagnitude/currentMagnitude)*newScale.x;
                LightningObjectPivot.transform.localScale = new Vector3(newX, newScale.y, newScale.z);

                zapper.WhimsZapped++;
            }
        }
    }
}
