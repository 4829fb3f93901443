/*
 * Guard helpers for components. Each throws a Unity exception naming the type and the component
 * when a required component or reference is absent; otherwise it returns the component or does
 * nothing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.Extensions
{ 
    public static class ComponentExtensions
    {
        public static T EnsureComponentAttached<T>(this Component component) where T : Component
        {
            // GetComponent searches only this component's GameObject, not its children or parents.
            T t = component.GetComponent<T>();

            if (t == null)
            {
                throw new MissingComponentException(string.Format("Component '{0}' is missing on '{1}'.", typeof(T), component.name));
            }

            return t;
        }

        /// <summary>
        /// If the reference is not set, throws a MissingReferenceException.
        /// </summary>
        public static void EnsureReferenceSet<T>(this Component component, T obj)
        {
            // T is unconstrained, so this is a plain reference check, and value types never fail
            // it.
            if (obj == null)
            {
                throw new MissingReferenceException(string.Format("Component '{0}' has missing reference on '{1}'.", typeof(T), component));
            }
        }
        

        /// <summary>
        /// If the reference is not set or the reference is empty(0 count), throws a MissingReferenceException.
        /// </summary>
        public static void EnsureReferenceNotEmpty<T>(this Component component, T obj) where T : IList
        {
            if (obj == null)
            {
                throw new MissingReferenceException(string.Format("Object '{0}' has missing reference on '{1}'.", typeof(T), component));
            }

            // Runs after the null check, so an empty list is reported separately from a missing
            // one.
            if (obj.Count == 0)
            {
                throw new MissingReferenceException(string.Format("Object '{0}' has reference but its empty on '{1}'.", typeof(T), component));
            }
        }
    }
}
