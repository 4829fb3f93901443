using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.Extensions
{
  public static class TransformExtensions
  {
    /// <summary>
    /// Puts the transform at its parent's origin, with no rotation and unit scale.
    /// </summary>
    public static void ResetLocal(this Transform transform) {
      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.identity;
      transform.localScale = Vector3.one;
    }

    public static Bounds GetWorldTransformBounds(this Transform activeTransform)
    {
      return GetBounds(activeTransform);
    }

    /// <summary>
    /// Converts the combined renderer bounds into this transform's local space. A zero lossyScale
    /// component gives an infinite or NaN size.
    /// </summary>
    public static Bounds GetLocalTransformBounds(this Transform activeTransform)
    {
      var bounds = GetWorldTransformBounds(activeTransform);

      var localBoundsCenter = activeTransform.InverseTransformPoint(bounds.center);
      // Dividing by lossy scale removes the whole scale, matching the local-space center. With
      // lossy 4, a world size of 8 becomes 2.
      var localBoundsSize = new Vector3( bounds.size.x / activeTransform.lossyScale.x
                                        ,bounds.size.y / activeTransform.lossyScale.y
                                        ,bounds.size.z / activeTransform.lossyScale.z);

      var localBounds = new Bounds(localBoundsCenter, localBoundsSize);
      return localBounds;
    }

    /// <summary>
    /// Calculate total bounds of all renderers attached to myTransform and its children  
    /// </summary>
    /// <param name="myTransform"></param>
    /// <returns></returns>
    private static Bounds GetBounds(Transform myTransform)
    {
      // Starts as a zero-size box, so a transform without a renderer adds nothing of its own.
      Bounds b = new Bounds();
      if (myTransform.renderer != null)
        b = myTransform.renderer.bounds;

      // Recurses through every child, including inactive ones.
      foreach (Transform t in myTransform)
        b = MergeBounds(b, GetBounds(t));

      return b;
    }

    /// <summary>
    /// Merge 2 bounds so both are contained in resulting bounding box
    /// </summary>
    /// <param name="bounds1"></param>
    /// <param name="bounds2"></param>
    /// <returns></returns>
    private static Bounds MergeBounds(Bounds bounds1, Bounds bounds2)
    {
      // A zero-size box counts as empty, so it never pulls the merged box toward the origin.
      if (bounds2.size == Vector3.zero)
        return bounds1;

      if (bounds1.size == Vector3.zero)
        return bounds2;

      bounds1.Encapsulate(bounds2);
      return bounds1;
    }

    public enum Axis
    {
      X = 0,
      Y = 1,
      Z = 2
    }
  }
}
