// Plain stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: components reach
// their game object and siblings; scripts run coroutines and delayed calls on the engine's loop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject attachedTo;

        public GameObject gameObject
        {
            get { return attachedTo; }
        }

        public Transform transform
        {
            get { return attachedTo.transform; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public string tag
        {
            get { return attachedTo.tag; }
            set { attachedTo.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return attachedTo.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return attachedTo.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return attachedTo.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return attachedTo.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return attachedTo.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return attachedTo.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return attachedTo.GetComponentInChildren<T>();
        }

        public Component GetComponentInChildren(Type type)
        {
            return attachedTo.GetComponentInChildren(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return attachedTo.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return attachedTo.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            attachedTo.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            attachedTo.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            attachedTo.SendMessage(methodName, value, options);
        }

        /// <summary>Sends to this object, then to each parent up to the root.</summary>
        public void SendMessageUpwards(string methodName, object value)
        {
            for (var current = transform; current != null; current = current.parent)
            {
                // Each object up the chain gets DontRequireReceiver, so a message that nothing
                // takes is dropped without a word. Unity's SendMessageUpwards defaults to
                // RequireReceiver and logs an error when no receiver is found.
                current.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value != _enabled)
                {
                    _enabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield, then on the engine's loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = (IEnumerator)Engine.Find(GetType(), methodName, value != null).Invoke(this, value != null ? new[] { value } : null);
            return Engine.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopRoutines(this, r => r.methodName == methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopRoutines(this, r => r.root == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopRoutines(this, r => r == routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopRoutines(this, r => true);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.ScheduleInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.ScheduleInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvokes(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.IsInvoking(this, methodName);
        }
    }
}
