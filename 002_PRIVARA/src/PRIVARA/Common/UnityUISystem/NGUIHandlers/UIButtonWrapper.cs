using System;
using System.Collections.Generic;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.NGUIHandlers
{
    /// <summary>
    /// Points every UIButtonMessage under a gateway behaviour at the gateway's UIButtonOn... handler
    /// for its trigger, and keeps each message's original target and function so the gateway can
    /// still send it. Callbacks are registered per button and event.
    /// </summary>
    public class UIButtonWrapper : UnityEngine.Object
    {
        /// <summary>
        /// A button message: the button, its trigger, and where it was sent before the gateway took
        /// it over.
        /// </summary>
        public class UIButtonMessenger
        {
            public GameObject gameObject;
            public UIButtonMessage.Trigger trigger;
            public GameObject target;
            public string functionName;
        }

        protected MonoBehaviour _uiComponentGateway;
        protected Dictionary<GameObject, List<UIButtonMessenger>> _gameObjectToOriginalMessages = new Dictionary<GameObject, List<UIButtonMessenger>>();
        protected Dictionary<GameObject, Dictionary<ButtonEvent, Action<MonoBehaviour, GameObject, ButtonEvent>>> _gameObjectToCallbacks =
            new Dictionary<GameObject, Dictionary<ButtonEvent, Action<MonoBehaviour, GameObject, ButtonEvent>>>();

        /// <summary>
        /// A message with no target was sent to its own button, so that is kept as its original
        /// target. Re-running this drops the originals of earlier runs.
        /// </summary>
        public virtual void InitializeUIButtonWrapper(MonoBehaviour uiComponentGateway)
        {
            _uiComponentGateway = uiComponentGateway;
            _gameObjectToOriginalMessages = new Dictionary<GameObject, List<UIButtonMessenger>>();

            var buttonMessages = new Dictionary<GameObject, List<UIButtonMessage>>();
            Conversion.StoreChildComponents<UIButtonMessage>(_uiComponentGateway.transform, ref buttonMessages);

            foreach (KeyValuePair<GameObject, List<UIButtonMessage>> pair in buttonMessages)
            {
                var originals = new List<UIButtonMessenger>();
                foreach (UIButtonMessage buttonMessage in pair.Value)
                {
                    originals.Add(new UIButtonMessenger
                    {
                        gameObject = pair.Key,
                        trigger = buttonMessage.trigger,
                        target = buttonMessage.target != null ? buttonMessage.target : pair.Key,
                        functionName = buttonMessage.functionName
                    });

                    // For example, an OnClick message now calls UIButtonOnClick on the gateway.
                    buttonMessage.target = _uiComponentGateway.gameObject;
                    buttonMessage.functionName = "UIButton" + Conversion.ButtonMessageTriggerToButtonEvent(buttonMessage.trigger);
                }
                _gameObjectToOriginalMessages.Add(pair.Key, originals);
            }
        }

        public virtual void RegisterUIButtonMessageCallback(GameObject targetObject, ButtonEvent buttonEvent, Action<MonoBehaviour, GameObject, ButtonEvent> callBack)
        {
            if (!_gameObjectToCallbacks.ContainsKey(targetObject))
            {
                _gameObjectToCallbacks.Add(targetObject, new Dictionary<ButtonEvent, Action<MonoBehaviour, GameObject, ButtonEvent>>());
            }

            Action<MonoBehaviour, GameObject, ButtonEvent> callBacks;
            _gameObjectToCallbacks[targetObject].TryGetValue(buttonEvent, out callBacks);
            _gameObjectToCallbacks[targetObject][buttonEvent] = callBacks + callBack;
        }

        public virtual void ClearUIButtonMessageCallback(GameObject targetObject, ButtonEvent buttonEvent, Action<MonoBehaviour, GameObject, ButtonEvent> callBack)
        {
            Action<MonoBehaviour, GameObject, ButtonEvent> callBacks;
            if (_gameObjectToCallbacks.ContainsKey(targetObject) && _gameObjectToCallbacks[targetObject].TryGetValue(buttonEvent, out callBacks))
            {
                _gameObjectToCallbacks[targetObject][buttonEvent] = callBacks - callBack;
            }
        }

        /// <summary>
        /// Sends the button's original messages for the trigger, as the button would have without
        /// the gateway.
        /// </summary>
        public virtual void SendOriginalUIButtonMessage(UIButtonMessenger messenger)
        {
            List<UIButtonMessenger> originals;
            if (!_gameObjectToOriginalMessages.TryGetValue(messenger.gameObject, out originals))
            {
                return;
            }

            foreach (UIButtonMessenger original in originals)
            {
                if (original.trigger == messenger.trigger && original.target != null && !string.IsNullOrEmpty(original.functionName))
                {
                    original.target.SendMessage(original.functionName, messenger.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>
        /// Calls the callbacks registered for the button and the trigger's event.
        /// </summary>
        public virtual void SendUIButtonMessage(UIButtonMessenger messenger)
        {
            ButtonEvent buttonEvent = Conversion.ButtonMessageTriggerToButtonEvent(messenger.trigger);
            Action<MonoBehaviour, GameObject, ButtonEvent> callBacks;
            if (_gameObjectToCallbacks.ContainsKey(messenger.gameObject) && _gameObjectToCallbacks[messenger.gameObject].TryGetValue(buttonEvent, out callBacks) && callBacks != null)
            {
                callBacks(_uiComponentGateway, messenger.gameObject, buttonEvent);
            }
        }
    }
}
