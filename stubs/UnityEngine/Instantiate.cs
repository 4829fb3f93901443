// Plain stand-in for the Unity engine's Instantiate: a game object (or a component's game object)
// is copied with its children and their components. Engine components keep all their state;
// scripts keep their serialized fields (public or [SerializeField], not [NonSerialized]); arrays,
// lists and dictionaries are copied as new ones, and references into the copied hierarchy point at
// the copies. The copies' scripts wake once everything is copied. A material is copied with its
// values.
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

        public static Object Instantiate(Object original)
        {
            var material = original as Material;
            if (material != null)
            {
                return new Material(material) { name = material.name + "(Clone)" };
            }

            var source = original as GameObject ?? ((Component)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            var copy = Copy(source, null, copies);
            copy.name = source.name + "(Clone)";

            var components = copies.Where(pair => pair.Key is Component && !(pair.Key is Transform)).ToArray();
            foreach (var pair in components)
            {
                bool script = pair.Key.GetType().Assembly != typeof(Object).Assembly;
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    foreach (var field in type == typeof(MonoBehaviour) ? new FieldInfo[0] : type.GetFields(flags))
                    {
                        if (!script || (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsDefined(typeof(NonSerializedAttribute), false))
                        {
                            field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), copies));
                        }
                    }
                }
            }

            foreach (var pair in components)
            {
                Engine.Added((Component)pair.Value);
            }

            return original is GameObject ? copy : copies[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;

            foreach (var component in source.components.Where(c => !c.destroyed && !(c is Transform)))
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                componentCopy.attachedTo = copy;
                copy.components.Add(componentCopy);
                copies[component] = componentCopy;
            }

            foreach (var child in source.transform.children.ToArray())
            {
                Copy(child.gameObject, copy.transform, copies);
            }

            return copy;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            var array = value as Array;
            var list = value as IList;
            if (array != null)
            {
                var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), copies), i);
                }

                return arrayCopy;
            }

            if (list != null)
            {
                var listCopy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    listCopy.Add(CopyValue(item, copies));
                }

                return listCopy;
            }

            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                var dictionaryCopy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in dictionary)
                {
                    dictionaryCopy[entry.Key] = entry.Value;
                }

                return dictionaryCopy;
            }

            var obj = value as Object;
            return obj != null && copies.ContainsKey(obj) ? copies[obj] : value;
        }
    }
}
