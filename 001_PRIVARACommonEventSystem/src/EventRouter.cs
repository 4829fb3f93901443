/*
 * Keeps a process-wide registry of callbacks in two static dictionaries, one keyed by event type
 * and one keyed by target object and then event type. Adding combines a callback into the
 * multicast delegate for its key, and removing takes it out again. Posting invokes the callbacks
 * for the event's runtime type, then those for each base type up to BaseEvent. Targeted posts
 * reach only the target's table, and untargeted posts reach only the global one.
 */
namespace PRIVARA.Common.EventSystem
{
    using System;
    using System.Collections.Generic;
    using PRIVARA.Common.EventSystem.Events;

    public static class EventRouter
    {
        /// <summary>
        /// Global listeners. A value can become null after its last callback is removed, because
        /// the key is kept.
        /// </summary>
        private static Dictionary<Type, EventCallback> eventHandler = new Dictionary<Type, EventCallback>();

        /// <summary>
        /// Per-target listeners, keyed by the target's Equals and GetHashCode, so a null target
        /// makes the dictionary throw ArgumentNullException.
        /// </summary>
        private static Dictionary<object, Dictionary<Type, EventCallback>> eventHandlerByTarget = new Dictionary<object, Dictionary<Type, EventCallback>>();

        public static void AddListener<T>(EventCallback callback) where T : BaseEvent
        {
            AddListenerInternal(typeof(T), callback);
        }

        public static void AddListener(Type eventType, EventCallback callback)
        {
            // Types not deriving from BaseEvent, and a null type, are ignored silently rather than
            // rejected.
            if (!typeof(BaseEvent).IsAssignableFrom(eventType))
            {
                return;
            }

            AddListenerInternal(eventType, callback);
        }

        public static void AddListener<T>(EventCallback callback, object target) where T : BaseEvent
        {
            AddListenerByTargetInternal(typeof(T), callback, target);
        }

        public static void AddListener(Type eventType, EventCallback callback, object target)
        {
            if (!typeof(BaseEvent).IsAssignableFrom(eventType))
            {
                return;
            }

            AddListenerByTargetInternal(eventType, callback, target);
        }

        public static void RemoveListener<T>(EventCallback callback) where T : BaseEvent
        {
            RemoveListener(typeof(T), callback);
        }

        public static void RemoveListener(Type eventType, EventCallback callback)
        {
            if (eventHandler.ContainsKey(eventType))
            {
                // Delegate.Remove drops only the last matching occurrence, so if a callback was
                // added twice, one copy stays registered.
                eventHandler[eventType] = (EventCallback)Delegate.Remove(eventHandler[eventType], callback);
            }
        }

        public static void RemoveListener<T>(EventCallback callback, object target) where T : BaseEvent
        {
            RemoveListener(typeof(T), callback, target);
        }

        public static void RemoveListener(Type eventType, EventCallback callback, object target)
        {
            if (eventHandlerByTarget.ContainsKey(target) && eventHandlerByTarget[target].ContainsKey(eventType))
            {
                eventHandlerByTarget[target][eventType] = (EventCallback)Delegate.Remove(eventHandlerByTarget[target][eventType], callback);
            }
        }

        /// <summary>
        /// This drops one event type registered for this target.
        /// </summary>
        public static void RemoveListener(Type eventType, object target)
        {
            // Unlike the overload that takes a callback, this discards every callback for the
            // type, and the target's table stays even when it is empty.
            if (eventHandlerByTarget.ContainsKey(target))
            {
                eventHandlerByTarget[target].Remove(eventType);
            }
        }

        /// <summary>
        /// Drops every event type for the target, while global listeners added by the same object
        /// stay.
        /// </summary>
        public static void RemoveListener(object target)
        {
            if (eventHandlerByTarget.ContainsKey(target))
            {
                eventHandlerByTarget.Remove(target);
            }
        }

        public static void PostEvent(BaseEvent postedEvent)
        {
            PostEvent(sender: null, postedEvent: postedEvent);
        }

        public static void PostEvent(object sender, BaseEvent postedEvent)
        {
            // A null postedEvent throws here at GetType before any handler runs.
            FireEvent(postedEvent.GetType(), sender, postedEvent);
        }

        public static void PostEvent(BaseEvent postedEvent, object target)
        {
            PostEvent(null, postedEvent, target);
        }

        public static void PostEvent(object sender, BaseEvent postedEvent, object target)
        {
            // A null target is a silent no-op, and a targeted post never falls back to global
            // listeners.
            if (target != null)
            {
                FireEventTargeted(postedEvent.GetType(), sender, postedEvent, target);
            }
        }

        private static void FireEvent(Type eventType, object sender, BaseEvent postedEvent)
        {
            if (eventHandler.ContainsKey(eventType))
            {
                EventCallback handler = null;
                if (eventHandler.TryGetValue(eventType, out handler))
                {
                    if (handler != null)
                    {
                        // A throwing callback stops the rest of the multicast chain and the
                        // base-type handlers for this post.
                        handler.Invoke(sender, postedEvent);
                    }
                }
            }

            // Example: posting OnLoadingSceneFinished runs its own handlers, then recurses once to
            // BaseEvent's handlers and stops, so BaseEvent listeners hear every posted event.
            if (eventType != typeof(BaseEvent) && eventType.BaseType != null)
            {
                FireEvent(eventType.BaseType, sender, postedEvent);
            }
        }

        private static void FireEventTargeted(Type eventType, object sender, BaseEvent postedEvent, object target)
        {
            if (!eventHandlerByTarget.ContainsKey(target))
            {
                return;
            }

            if (eventHandlerByTarget[target].ContainsKey(eventType))
            {
                EventCallback handler = null;
                if (eventHandlerByTarget[target].TryGetValue(eventType, out handler))
                {
                    if (handler != null)
                    {
                        handler.Invoke(sender, postedEvent);
                    }
                }
            }

            // Same walk as FireEvent, limited to this target's table, with the target check above
            // repeated on each step.
            if (eventType != typeof(BaseEvent) && eventType.BaseType != null)
            {
                FireEventTargeted(eventType.BaseType, sender, postedEvent, target);
            }
        }

        private static void AddListenerInternal(Type eventType, EventCallback callback)
        {
            // Combining keeps registration order for invocation, and adding the same callback
            // twice makes it run twice per post.
            if (!eventHandler.ContainsKey(eventType))
            {
                eventHandler[eventType] = callback;
            }
            else
            {
                eventHandler[eventType] = (EventCallback)Delegate.Combine(eventHandler[eventType], callback);
            }
        }

        private static void AddListenerByTargetInternal(Type eventType, EventCallback callback, object target)
        {
            // The target's table is created on first registration and removed only by
            // RemoveListener(object target).
            if (!eventHandlerByTarget.ContainsKey(target))
            {
                eventHandlerByTarget[target] = new Dictionary<Type, EventCallback>();
            }

            if (!eventHandlerByTarget[target].ContainsKey(eventType))
            {
                eventHandlerByTarget[target][eventType] = callback;
            }
            else
            {
                eventHandlerByTarget[target][eventType] = (EventCallback)Delegate.Combine(eventHandlerByTarget[target][eventType], callback);
            }
        }
    }
}
