/*
 * Vector3 helpers for a strict distance test, a level facing rotation, and copies with one
 * component replaced.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.Extensions
{
    public static class Vector3Extensions
    {
        public static bool InRange(this Vector3 source, Vector3 target, float distance)
        {
            float dist = Vector3.Distance(source, target);
            // Strict comparison: a target exactly distance away counts as out of range.
            return dist < distance;
        }

        public static Quaternion LookAt(this Vector3 currentPosition, Vector3 targetPosition) {
            var lookDir = targetPosition - currentPosition;
            // Zeroing y keeps the rotation level; a target straight above or below leaves a zero
            // direction for LookRotation.
            lookDir.y = 0;
            return Quaternion.LookRotation(lookDir, Vector3.up);
        }

        public static Vector3 CloneSetX(this Vector3 vector3, float newX) {
            // vector3 is a by-value parameter, so Set changes only the returned copy and never the
            // caller's vector.
            vector3.Set(newX, vector3.y, vector3.z);
            return vector3;
        }
        public static Vector3 CloneSetY(this Vector3 vector3, float newY) {
            vector3.Set(vector3.x, newY, vector3.z);
            return vector3;
        }
        public static Vector3 CloneSetZ(this Vector3 vector3, float newZ) {
            vector3.Set(vector3.x, vector3.y, newZ);
            return vector3;
        }
    }
}
