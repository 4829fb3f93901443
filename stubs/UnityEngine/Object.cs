// Plain stand-in for the Unity engine's Object: names, instance ids, destruction (with Unity's
// "destroyed equals null" comparison), DontDestroyOnLoad and finding live objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        private static int _nextInstanceId;

        private readonly int _instanceId = ++_nextInstanceId;
        private string _name;

        internal bool destroyed;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return this is Component ? ((Component)this).gameObject.name : _name; }
            set { if (this is Component) { ((Component)this).gameObject.name = value; } else { _name = value; } }
        }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                Engine.ScheduleDestroy(obj, Time.time + t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (gameObject != null)
            {
                gameObject.transform.root.gameObject.keptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>Live objects of the type on active game objects, as Unity finds them.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var gameObject in Engine.GameObjects)
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }

                if (type.IsInstanceOfType(gameObject))
                {
                    found.Add(gameObject);
                }

                found.AddRange(gameObject.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
            }

            return found.ToArray();
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = IsNull(a);
            bool bIsNull = IsNull(b);
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", name, GetType().FullName);
        }
    }
}
