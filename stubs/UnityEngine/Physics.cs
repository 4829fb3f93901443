// Plain stand-in for the Unity engine's colliders. There is no physics solver: each frame a trigger
// sphere finds the colliders whose centres lie inside it, and both objects hear OnTriggerEnter on
// the first such frame, OnTriggerStay on the next ones and OnTriggerExit when it has left.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        private static HashSet<KeyValuePair<Collider, Collider>> _inside = new HashSet<KeyValuePair<Collider, Collider>>();

        public bool isTrigger { get; set; }

        internal static void SendTriggers()
        {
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
    }

    public sealed class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }
}
