/*
 * Lazily obtains Unity's default material by creating a temporary plane primitive, taking its
 * shared material and destroying the plane, then caches the material in a static field.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers
{
    public class MaterialHelper
    {
        static Material _defaultDiffuse = null;

        public static Material DefaultDiffuse
        {
            get
            {
                // Unity's null comparison also treats a destroyed material as null, so it would be
                // fetched again.
                if (_defaultDiffuse == null)
                {
                    GameObject primitiveObject = GameObject.CreatePrimitive(PrimitiveType.Plane);
                    // The plane is deactivated at once and destroyed within the same call.
                    primitiveObject.SetActive(false);

                    _defaultDiffuse = primitiveObject.GetComponent<MeshRenderer>().sharedMaterial;
                    GameObject.DestroyImmediate(primitiveObject);

                }

                return _defaultDiffuse;
            }
        }
    }
}
