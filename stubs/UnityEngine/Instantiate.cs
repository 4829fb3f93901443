// Part of the plain stand-in for the Unity engine: Object.Instantiate copies a game object with its
// components and children. Engine components keep all their state; scripts keep their serialized
// fields (public or [SerializeField]). A reference to a part of the original points at the same part
// of the copy. The copy's scripts wake once everything is copied.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<object, object>();
            var clone = Copy(original, copies);
            clone.name = original.name + "(Clone)";
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, copies);
            }

            clone.SetActive(original.activeSelf);
            return clone;
        }

        private static GameObject Copy(GameObject original, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(false);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => !c.destroyed && !(c is Transform)).ToArray())
            {
                copies[component] = copy.AddComponent(component.GetType());
            }

            foreach (var child in original.transform.children.ToArray())
            {
                var childCopy = Copy(child.gameObject, copies);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
                childCopy.SetActive(child.gameObject.activeSelf);
            }

            return copy;
        }

        private static void CopyFields(object original, object copy, Dictionary<object, object> copies)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = original.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(flags).Where(f => engineType && type != typeof(MonoBehaviour) || !f.IsDefined(typeof(System.NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
                {
                    object value = field.GetValue(original);
                    object mapped;
                    field.SetValue(copy, value != null && copies.TryGetValue(value, out mapped) ? mapped : value);
                }
            }
        }
    }
}
