// Plain stand-in for the Unity engine's Object.Instantiate: a game object is copied with its
// children and components, the fields Unity would serialize are copied (public or [SerializeField],
// and an engine component's own state), and references into the copied hierarchy point at the
// copies. Awake and OnEnable run once the whole copy is built, as in Unity. A material is copied
// with its values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            var transform = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        /// <summary>A copy of a game object, or of a component's game object (its matching component is returned).</summary>
        public static Object Instantiate(Object original)
        {
            var material = original as Material;
            if (material != null)
            {
                return new Material(material) { name = material.name + "(Clone)" };
            }

            var component = original as Component;
            // Only a material, a component or a game object is handled here. Any other Object,
            // such as a ScriptableObject or a Mesh, fails this cast with an InvalidCastException
            // in this stub, while Unity's Instantiate clones any Object.
            var source = component != null ? component.gameObject : (GameObject)original;
            var copies = new Dictionary<Object, Object>();
            var clone = Copy(source, null, copies);
            clone.name = source.name + "(Clone)";
            clone.transform.position = source.transform.position;
            clone.transform.rotation = source.transform.rotation;

            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, copies);
            }

            clone.SetActive(source.activeSelf);
            return copies[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(parent != null && source.activeSelf);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;

            foreach (var component in source.components.Where(c => !c.destroyed && !(c is Transform)))
            {
                // A component added first for a RequireComponent is used for the original's own.
                var added = copy.components.FirstOrDefault(c => c.GetType() == component.GetType() && !copies.ContainsValue(c));
                copies[component] = added ?? copy.AddComponent(component.GetType());
            }

            foreach (var child in source.transform.children.ToArray())
            {
                Copy(child.gameObject, copy.transform, copies);
            }

            return copy;
        }

        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> copies)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(flags).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)))
                {
                    if (engineType || field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                    {
                        field.SetValue(copy, CopyValue(field.GetValue(source), copies));
                    }
                }
            }

            var behaviour = source as Behaviour;
            if (behaviour != null)
            {
                ((Behaviour)copy).enabled = behaviour.enabled;
            }
        }

        /// <summary>Objects map to their copies; lists, arrays, dictionaries and the serialized fields of [Serializable] classes are copied; other references are shared.</summary>
        private static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            Object copied;
            var type = value == null ? null : value.GetType();
            if (value is Object)
            {
                return copies.TryGetValue((Object)value, out copied) ? copied : value;
            }

            if (value is Array)
            {
                var array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(CopyValue(array.GetValue(i), copies), i);
                }

                return array;
            }

            if (value is IList && type.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    list.Add(CopyValue(item, copies));
                }

                return list;
            }

            if (value is IDictionary)
            {
                var dictionary = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    // Unity does not serialize dictionaries, so its Instantiate does not carry a
                    // dictionary field's contents to the copy. This stub instead builds a new
                    // dictionary of the same type holding the same keys and values, and does not
                    // map Object entries to their copies.
                    dictionary[entry.Key] = entry.Value;
                }

                return dictionary;
            }

            if (type != null && type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(type, true);
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
                {
                    field.SetValue(copy, CopyValue(field.GetValue(value), copies));
                }

                return copy;
            }

            return value;
        }
    }
}
