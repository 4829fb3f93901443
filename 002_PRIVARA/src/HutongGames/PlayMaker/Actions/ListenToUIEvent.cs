/*
 * Turns one event of a UI system object into a PlayMaker FSM event while the owning state is
 * active. OnEnter checks that the object variable holds a UISystemObject and that an event to send
 * is set. It then adds one of two callbacks to the handler that uiEventType picks. On success the
 * action does not finish, so the state keeps listening. OnExit repeats the same checks and switch
 * to remove that callback. Button events go through UIButtonCallback, which can filter by the
 * button that raised them, and object events go through UISystemObjectCallback, which always sends
 * the event.
 */
using System;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityUISystem.UIComponents.Buttons;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Listens to an event from a UI Object
    /// </summary>
    [Tooltip ("Listens to an event from a UI object.")]
    [ActionCategory ("PRIVARA - UI")]
    public class ListenToUIEvent : FsmStateAction
    {
        /// <summary>
        /// Must be bound to an FSM variable. A value typed straight into the field fails the
        /// UsesVariable test in OnEnter, and the action finishes without listening.
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [ObjectType(typeof (UISystemObject))]
        public FsmObject uiObject;

        /// <summary>
        /// Optional filter for button events. When it is bound to a variable holding a GameObject,
        /// only callbacks for that button send the event. Left unset or empty, a callback from any
        /// button on the object does. Object events ignore it.
        /// </summary>
        [UIHint(UIHint.Variable)] public FsmGameObject uiButton;

        /// <summary>
        /// Picks the single handler that is subscribed on entry and removed on exit.
        /// </summary>
        public ListenToUIEvent.EventType uiEventType;

        /// <summary>
        /// Required. When it is null, OnEnter finishes at once and OnExit skips the unsubscribe, so
        /// nothing is ever attached.
        /// </summary>
        [RequiredField] public FsmEvent triggeredEvent;

        /// <summary>
        /// Defaults to listening for a plain button click, with no object, button or event chosen.
        /// </summary>
        public override void Reset()
        {
            uiObject = null;
            uiButton = null;
            uiEventType = EventType.OnUIButtonClicked;
            triggeredEvent = null;
        }

        public override void OnEnter()
        {
            // Any failed check ends the action at once, so the state goes on without a listener.
            // The short-circuit order keeps the cast from running on a value that failed the is
            // test.
            if (!uiObject.UsesVariable || !(uiObject.Value is UISystemObject) ||
                (UISystemObject) uiObject.Value == null ||
                triggeredEvent == null)
            {
                Finish();
                return;
            }

            UISystemObject uiObjectValue = (UISystemObject) uiObject.Value;

            // Each case adds to exactly one handler, and the same case in OnExit must remove from
            // that handler. A new enum member therefore needs matching cases in both switches.
            switch (uiEventType)
            {
                case EventType.OnUIButtonClicked:
                    uiObjectValue.OnUIButtonClicked +=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonDoubleClicked:
                    uiObjectValue.OnUIButtonDoubleClicked +=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonMouseOut:
                    uiObjectValue.OnUIButtonMouseOut +=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonMouseOver:
                    uiObjectValue.OnUIButtonMouseOver +=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonPressed:
                    uiObjectValue.OnUIButtonPressed +=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonReleased:
                    uiObjectValue.OnUIButtonReleased +=
                        UIButtonCallback;

                    break;

                case EventType.OnUISystemObjectClosed:
                    uiObjectValue.OnUISystemObjectClosed += UISystemObjectCallback;

                    break;

                case EventType.OnUISystemObjectDisabled:
                    uiObjectValue.OnUISystemObjectDisabled += UISystemObjectCallback;

                    break;

                case EventType.OnUISystemObjectEnabled:
                    uiObjectValue.OnUISystemObjectEnabled += UISystemObjectCallback;

                    break;

                case EventType.OnUISystemObjectHidden:
                    uiObjectValue.OnUISystemObjectHidden += UISystemObjectCallback;

                    break;

                case EventType.OnUISystemObjectOffScreen:
                    uiObjectValue.OnUISystemObjectOffScreen += UISystemObjectCallback;

                    break;
                case EventType.OnUISystemObjectOnScreen:
                    uiObjectValue.OnUISystemObjectOnScreen += UISystemObjectCallback;

                    break;
                // An event type with no case ends the action, instead of leaving the state waiting
                // on a handler that was never subscribed.
                default:
                    Finish();
                    break;
            }
        }

        public override void OnExit()
        {
            // Uses the same checks as OnEnter, so removal is only tried when the callback could
            // have been added. The variable is read again, so the callback comes off whatever
            // object it holds now, and that must be the object it held on entry.
            if (!uiObject.UsesVariable || !(uiObject.Value is UISystemObject) || (UISystemObject) uiObject.Value == null ||
                triggeredEvent == null)
            {
                return;
            }

            UISystemObject uiObjectValue = (UISystemObject) uiObject.Value;

            switch (uiEventType)
            {
                case EventType.OnUIButtonClicked:
                    uiObjectValue.OnUIButtonClicked -=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonDoubleClicked:
                    uiObjectValue.OnUIButtonDoubleClicked -=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonMouseOut:
                    uiObjectValue.OnUIButtonMouseOut -=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonMouseOver:
                    uiObjectValue.OnUIButtonMouseOver -=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonPressed:
                    uiObjectValue.OnUIButtonPressed -=
                        UIButtonCallback;

                    break;

                case EventType.OnUIButtonReleased:
                    uiObjectValue.OnUIButtonReleased -=
                        UIButtonCallback;

                    break;

                case EventType.OnUISystemObjectClosed:
                    uiObjectValue.OnUISystemObjectClosed -= UISystemObjectCallback;

                    break;

                case EventType.OnUISystemObjectDisabled:
                    uiObjectValue.OnUISystemObjectDisabled -= UISystemObjectCallback;

                    break;

                case EventType.OnUISystemObjectEnabled:
                    uiObjectValue.OnUISystemObjectEnabled -= UISystemObjectCallback;

                    break;

                case EventType.OnUISystemObjectHidden:
                    uiObjectValue.OnUISystemObjectHidden -= UISystemObjectCallback;

                    break;

                case EventType.OnUISystemObjectOffScreen:
                    uiObjectValue.OnUISystemObjectOffScreen -= UISystemObjectCallback;

                    break;

                case EventType.OnUISystemObjectOnScreen:
                    uiObjectValue.OnUISystemObjectOnScreen -= UISystemObjectCallback;

                    break;
            }
        }

        /// <summary>
        /// Sends triggeredEvent unless a button filter is set and does not match. Example: uiButton
        /// holds button A. A click from button B returns early, while a click from A sends the
        /// event. With uiButton empty, both clicks send it. The uiObject parameter is not read.
        /// </summary>
        protected void UIButtonCallback(UIComponentGateway uiObject, GameObject button)
        {
            if (uiButton.UsesVariable && uiButton.Value != null && button != uiButton.Value)
            {
                return;
            }

            Fsm.Event(triggeredEvent);
        }

        /// <summary>
        /// Object events carry no button, so the event is sent on every call. The parameter hides
        /// the field of the same name and is not read.
        /// </summary>
        protected void UISystemObjectCallback(UISystemObject uiObject)
        {
            Fsm.Event(triggeredEvent);
        }

        /// <summary>
        /// The six OnUIButton members are served by UIButtonCallback, and the six OnUISystemObject
        /// members by UISystemObjectCallback.
        /// </summary>
        public enum EventType
        {
            OnUIButtonClicked,

            OnUIButtonDoubleClicked,

            OnUIButtonMouseOut,

            OnUIButtonMouseOver,

            OnUIButtonPressed,

            OnUIButtonReleased,

            OnUISystemObjectClosed,

            OnUISystemObjectDisabled,

            OnUISystemObjectEnabled,

            OnUISystemObjectHidden,

            OnUISystemObjectOffScreen,

            OnUISystemObjectOnScreen
        }
    }
}
