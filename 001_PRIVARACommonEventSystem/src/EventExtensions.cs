/*
 * Extension methods let any object post events and manage listeners by forwarding to the static
 * EventRouter, so every caller shares one registry.
 */
namespace PRIVARA.Common.EventSystem
{
    using PRIVARA.Common.EventSystem.Events;

    public static class EventExtensions
    {
        public static void PostEvent(this object sender, BaseEvent sendEvent)
        {
            EventRouter.PostEvent(sender, sendEvent);
        }

        public static void PostEvent(this object sender, BaseEvent sendEvent, object target)
        {
            EventRouter.PostEvent(sender, sendEvent, target);
        }

        /// <summary>
        /// The sender receiver is not used; the callback is registered globally, not on sender.
        /// </summary>
        public static void AddListener<T>(this object sender, EventCallback callback) where T : BaseEvent
        {
            EventRouter.AddListener<T>(callback);
        }

        public static void AddListener<T>(this object sender, EventCallback callback, object target) where T : BaseEvent
        {
            EventRouter.AddListener<T>(callback, target);
        }

        public static void RemoveListener<T>(this object sender, EventCallback callback) where T : BaseEvent
        {
            EventRouter.RemoveListener<T>(callback);
        }

        public static void RemoveListener<T>(this object sender, EventCallback callback, object target) where T : BaseEvent
        {
            EventRouter.RemoveListener<T>(callback, target);
        }

        /// <summary>
        /// Here sender acts as the target: every T callback registered for sender is dropped at
        /// once, while global T listeners stay.
        /// </summary>
        public static void RemoveListener<T>(this object sender) where T : BaseEvent
        {
            EventRouter.RemoveListener(typeof(T), sender);
        }
    }
}
