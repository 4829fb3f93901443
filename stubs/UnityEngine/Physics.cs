// Plain stand-in for the Unity engine's colliders and physics queries. There is no physics solver:
// a ray cast hits the nearest enabled collider on a chosen layer, measured against the collider's
// axis-aligned bounds; and each frame a trigger sphere finds the colliders whose centres lie inside
// it, and both objects hear OnTriggerEnter on the first such frame, OnTriggerStay on the next ones
// and OnTriggerExit when it has left.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        /// <summary>
        /// The setter keeps the vector as given in this stub, while Unity normalizes a direction
        /// set after construction.
        /// </summary>
        public Vector3 direction { get; set; }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }

        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public partial class Collider : Component
    {
        private static HashSet<KeyValuePair<Collider, Collider>> _inside = new HashSet<KeyValuePair<Collider, Collider>>();

        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        internal static void SendTriggers()
        {
            // No Rigidbody is needed for trigger messages in this stub, unlike Unity, where one of
            // the two objects must have one.
            var colliders = FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var inside = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (var trigger in colliders.OfType<SphereCollider>().Where(c => c.isTrigger))
            {
                foreach (var other in colliders.Where(c => c.gameObject != trigger.gameObject && Vector3.Distance(c.transform.position, trigger.transform.position) <= trigger.radius))
                {
                    inside.Add(new KeyValuePair<Collider, Collider>(trigger, other));
                }
            }

            foreach (var pair in inside)
            {
                Send(pair, _inside.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }

            foreach (var pair in _inside.Where(p => !inside.Contains(p) && p.Key && p.Value))
            {
                Send(pair, "OnTriggerExit");
            }

            _inside = inside;
        }

        private static void Send(KeyValuePair<Collider, Collider> pair, string methodName)
        {
            pair.Key.gameObject.SendMessage(methodName, pair.Value, SendMessageOptions.DontRequireReceiver);
            pair.Value.gameObject.SendMessage(methodName, pair.Key, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// A zero-size box at the transform's position for any collider without an override,
        /// SphereCollider included, whose radius is ignored; Unity encloses the collider's shape.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public sealed class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Rotation is ignored here, so a turned box keeps its unrotated extent, while Unity's
        /// bounds enclose the rotated box.
        /// </summary>
        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hitInfo;
            return Raycast(ray, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest hit within maxDistance on a collider whose layer is in layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                float distance;
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 &&
                    Enter(ray, collider.bounds, out distance) && distance <= maxDistance && distance < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = collider };
                }
            }

            return hitInfo.collider != null;
        }

        /// <summary>Every hit within maxDistance, on a collider of any layer but Ignore Raycast (2).</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                float distance;
                if (collider.enabled && collider.gameObject.layer != 2 && Enter(ray, collider.bounds, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = collider });
                }
            }

            return hits.ToArray();
        }

        /// <summary>Where the ray enters the box (the slab method); false when it misses.</summary>
        internal static bool Enter(Ray ray, Bounds box, out float distance)
        {
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { box.min.x, box.min.y, box.min.z };
            float[] max = { box.max.x, box.max.y, box.max.z };
            // Starting near at 0 makes a ray whose origin is inside the box hit at distance 0,
            // while Unity's ray casts miss such a collider.
            float near = 0f;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-8f)
                {
                    far = origin[axis] < min[axis] || origin[axis] > max[axis] ? -1f : far;
                    continue;
                }

                float first = (min[axis] - origin[axis]) / direction[axis];
                float second = (max[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(first, second));
                far = Math.Min(far, Math.Max(first, second));
            }

            distance = near;
            return near <= far;
        }
    }
}
