/*
 * Builds NGUI prefabs in code, runs PlayMaker machines made of the project's UI actions, and uses
 * taps, frames and bound labels to check how UI objects are shown, hidden, closed and wired back
 * to FSM events. Prefabs sit under the inactive _prefabs holder on layer 5, and each Show action
 * makes its own copy on the UI root that the constructor creates. Small helpers build objects,
 * data bindings and single-transition states, and others read visibility and label texts or tap an
 * object where it appears on screen. The last tests drive PagedCollection, localization, NGUI
 * fades and sprite animations directly. Frame counts assume 1/30 s per frame, the value the timer
 * test restores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using EZData;
using PRIVARA.Common.UnityLocalization;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityUISystem.NDataExtensions;
using PRIVARA.Common.UnityUISystem.UIComponents;
using PRIVARA.Common.UnityUISystem.UIComponents.Tooltip;
using PRIVARA.UISystem;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    /// <summary>
    /// UI jobs run through the PlayMaker UI actions, on the start's UI root; prefabs are built in
    /// code under an inactive holder, as assets that are not in the scene.
    /// </summary>
    public class UITests : TestEngine
    {
        /// <summary>
        /// The holder's layer, 5, is copied by Child to every object built under it, so all prefab
        /// parts stay on the UI layer.
        /// </summary>
        private readonly GameObject _prefabs = new GameObject("Prefabs") { layer = 5 };

        public UITests()
        {
            // Deactivated before any prefab is built under it, so prefab parts never run or draw
            // themselves; only the copies made from them do.
            _prefabs.SetActive(false);
            Program.CreateUIRoot();
        }

        private UISystemObject Prefab(string name)
        {
            // Each prefab root gets a panel and a data context for the bindings placed below it,
            // and the method returns its UISystemObject, the type the Show actions take as
            // uiObjectPrefab.
            var root = Child(_prefabs, name, Vector3.zero, typeof(UIPanel), typeof(NguiDataContext));
            return root.AddComponent<UISystemObject>();
        }

        internal static GameObject Child(GameObject parent, string name, Vector3 position, params Type[] components)
        {
            // The child takes its parent's layer, and because it is parented with
            // worldPositionStays false, the given position is local to the parent.
            var child = new GameObject(name) { layer = parent.layer };
            child.transform.SetParent(parent.transform, false);
            child.transform.localPosition = position;
            foreach (var type in components)
            {
                child.AddComponent(type);
            }
            return child;
        }

        internal static GameObject Label(Component parent, string name, string path)
        {
            // The label's text follows the bound path; for example, the button title reaches the
            // Title label through the path Text.
            var label = Child(parent.gameObject, name, Vector3.zero, typeof(UILabel), typeof(NguiTextBinding));
            label.GetComponent<NguiTextBinding>().Path = path;
            return label;
        }

        internal static GameObject Button(Component parent, string name, Vector3 position, string command)
        {
            // The click goes through the command path; the tests use Click for buttons and Confirm
            // and Close for the dialog.
            var button = Child(parent.gameObject, name, position, typeof(UISprite), typeof(NguiCommandBinding));
            button.GetComponent<NguiCommandBinding>().Path = command;
            return button;
        }

        internal static T Action<T>(Action<T> setup) where T : FsmStateAction, new()
        {
            // Reset runs before setup, so the action's defaults are in place and setup overrides
            // only the fields a test names; SliderAndTimerShowWithTheActionsOwnDefaults depends on
            // this order.
            var action = new T();
            action.Reset();
            setup(action);
            return action;
        }

        internal static PlayMakerFSM Machine(params FsmState[] states)
        {
            // Each call makes a new GameObject named Machine, so one test can run several
            // machines; that object is the FSM's owner, which the overhead tests move and use as a
            // parent.
            var machine = new GameObject("Machine").AddComponent<PlayMakerFSM>();
            machine.Fsm.States = states;
            return machine;
        }

        internal static FsmState State(string name, string eventName, string toState, params FsmStateAction[] actions)
        {
            // Exactly one transition per state, from eventName to toState; states that need two
            // transitions are built by hand in the tests.
            return new FsmState(name, actions) { Transitions = new[] { new FsmTransition(eventName, toState) } };
        }

        /// <summary>Shown: its panel draws and it is not parked under a hidden holder.</summary>
        internal static bool Shown(UISystemObject uiObject)
        {
            // Either a disabled panel or a parent whose name starts with ~HIDDEN makes the object
            // count as not shown.
            return uiObject.GetComponent<UIPanel>().enabled && !uiObject.transform.parent.name.StartsWith("~HIDDEN");
        }

        /// <summary>The scene's camera, which draws everything but the UI layer.</summary>
        internal static Camera SceneCamera()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // Bit 5 is cleared, so this camera draws everything except the UI layer; the z of -10
            // places objects at z 0 in front of it.
            camera.cullingMask = ~(1 << 5);
            camera.transform.position = new Vector3(0f, 0f, -10f);
            return camera;
        }

        internal static string[] Texts(Component root)
        {
            return root.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
        }

        /// <summary>A finger down and up on the object's centre, a frame each.</summary>
        internal static void Tap(GameObject target)
        {
            // The point is computed with the camera that draws the target, so it is where the
            // target appears on screen; a Began touch and an Ended touch on separate frames make
            // one tap.
            Vector2 point = UIManager.FindCamera(target).WorldToScreenPoint(target.transform.position);
            Engine.QueueTouch(point, TouchPhase.Began);
            Frames(1);
            Engine.QueueTouch(point, TouchPhase.Ended);
            Frames(1);
        }

        [Fact]
        public void ButtonShowsItsTitleAndItsClickBecomesTheFsmEvent()
        {
            var prefab = Prefab("ButtonUI");
            var button = Button(prefab, "Button", Vector3.zero, "Click");
            Label(button.transform, "Title", "Text");
            // The title reaches the Title label through its Text binding, and a click on the
            // button's Click command becomes the PLAY event.
            var show = Action<ShowUIButtonAction>(a => { a.uiObjectPrefab = prefab; a.title = "Play"; a.onClickEvent = new FsmEvent("PLAY"); });
            var machine = Machine(State("Showing", "PLAY", "Played", show), new FsmState("Played"));

            // Fifteen frames let the action show its copy before UIObject is read.
            Frames(15);
            var uiObject = show.UIObject;
            Assert.Equal("Play", uiObject.transform.Find("Button/Title").GetComponent<UILabel>().text);
            Tap(uiObject.transform.Find("Button").gameObject);

            Assert.Equal("Played", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void AButtonSetAgainRaisesItsEventOncePerClickAfterTheStateIsLeft()
        {
            var prefab = Prefab("ButtonUI");
            Button(prefab, "Button", Vector3.zero, "Click");
            var view = new FsmObject { Name = "button" };
            // With destroyOnExit false the shown button survives the move to Set, and the view
            // stored in view is the one SetUIButtonAction updates.
            var show = Action<ShowUIButtonAction>(a => { a.uiObjectPrefab = prefab; a.title = "Play"; a.destroyOnExit = false; a.uiView = view; });
            var set = Action<SetUIButtonAction>(a => { a.uiButtonView = view; a.title = "Play"; a.onClickEvent = new FsmEvent("CLICK"); });
            var waiting = new FsmState("Waiting") { Transitions = new[] { new FsmTransition("SET", "Set"), new FsmTransition("CLICK", "Clicked") } };
            var machine = Machine(State("Show", "SET", "Set", show), State("Set", FsmEvent.FinishedName, "Waiting", set), waiting,
                State("Clicked", "CLICK", "ClickedTwice"), new FsmState("ClickedTwice"));

            Frames(15);
            // Set is entered twice, each time finishing back to Waiting. A single tap must still
            // raise CLICK only once, so the machine stops at Clicked and does not go on to
            // ClickedTwice.
            for (int entry = 0; entry < 2; entry++)
            {
                machine.SendEvent("SET");
                Frames(1);
            }
            Tap(show.UIObject.transform.Find("Button").gameObject);

            Assert.Equal("Clicked", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void UIObjectsAndTheirGroupShowHideAndClose()
        {
            var prefab = Prefab("Panel");
            prefab.group = UISystemObject.GroupType.HUD;
            FsmObject first = new FsmObject { Name = "first" }, second = new FsmObject { Name = "second" }, firstView = new FsmObject { Name = "firstView" };
            var createFirst = Action<ShowUIButtonAction>(a => { a.uiObjectPrefab = prefab; a.title = "A"; a.destroyOnExit = false; a.uiSystemObject = first; a.uiView = firstView; });
            var createSecond = Action<ShowUIButtonAction>(a => { a.uiObjectPrefab = prefab; a.title = "B"; a.destroyOnExit = false; a.uiSystemObject = second; });
            // Each NEXT moves one step: both objects are created, first is hidden, first is shown
            // again through its view, the HUD group is hidden, the group is enabled, and then
            // second is closed.
            var machine = Machine(
                State("Create", "NEXT", "Hide", createFirst, createSecond),
                State("Hide", "NEXT", "Show", Action<SetUIState>(a => { a.uiObject = first; a.uiObjectState = ObjectState.Hidden; })),
                State("Show", "NEXT", "HideGroup", Action<ShowUIObject>(a => a.uiView = firstView)),
                State("HideGroup", "NEXT", "ShowGroup", Action<SetUIGroupState>(a => { a.uiGroup = new[] { UISystemObject.GroupType.HUD }; a.uiState = new[] { ObjectState.Hidden }; })),
                State("ShowGroup", "NEXT", "Close", Action<SetUIGroupState>(a => { a.uiGroup = new[] { UISystemObject.GroupType.HUD }; a.uiState = new[] { ObjectState.Enabled }; })),
                new FsmState("Close", Action<SetUIState>(a => { a.uiObject = second; a.uiObjectState = ObjectState.Closed; })));

            var seen = new List<bool[]>();
            for (int step = 0; step < 5; step++)
            {
                Frames(15);
                // Visibility is sampled 15 frames into each step, before NEXT moves on.
                seen.Add(new[] { Shown((UISystemObject)first.Value), Shown((UISystemObject)second.Value) });
                machine.SendEvent("NEXT");
            }
            Frames(15);

            // Traced: both shown, first hidden, both shown, both hidden with the group, then both
            // shown again.
            Assert.Equal(new[] { new[] { true, true }, new[] { false, true }, new[] { true, true }, new[] { false, false }, new[] { true, true } }, seen);
            // The == checks go through Unity's overloaded operator, so a destroyed object compares
            // equal to null; Assert.Null would test only the C# reference.
            Assert.True(first.Value != null);
            Assert.True(second.Value == null);
        }

        [Fact]
        public void AnObjectIsPlacedByTheCameraThatTakesItsLayersTouches()
        {
            // A receiver mask of -1 has every bit set, so the UI camera takes touches on every
            // layer; the added overlay camera is a second candidate when the object is placed.
            UnityEngine.Object.FindObjectOfType<UICamera>().eventReceiverMask = -1;
            new GameObject("Overlay Camera").AddComponent<Camera>();

            var panel = UIManager.CreateUIObject(Prefab("Panel"), ObjectState.Enabled);
            Assert.Equal(3 * 100000, panel.GetComponent<UIPanel>().depth);
        }

        [Fact]
        public void ClosingAnObjectTellsItsListenersOnce()
        {
            var panel = UIManager.CreateUIObject(Prefab("Panel"), ObjectState.Enabled);
            int closed = 0;
            panel.OnUISystemObjectClosed += uiObject => closed++;
            Frames(15);
            panel.SetState(ObjectState.Closed);
            Frames(15);

            // panel == null uses Unity's destroyed-object check, and the counter shows
            // OnUISystemObjectClosed fired once over the close and the frames after it.
            Assert.True(panel == null);
            Assert.Equal(1, closed);
        }

        [Fact]
        public void GroupStateOverridesTheObjectsOwnState()
        {
            var prefab = Prefab("Panel");
            var disabled = UIManager.CreateUIObject(prefab, ObjectState.Disabled);
            var hidden = UIManager.CreateUIObject(prefab, ObjectState.Hidden);
            // A single entry for the prefab's own group, which is then reused with three states in
            // turn.
            var group = new[] { new UIGroupState { groupType = prefab.group, groupState = ObjectState.Hidden } }.ToList();

            UIManager.ChangeGroupStates(group);
            var later = UIManager.CreateUIObject(prefab, ObjectState.Enabled);
            var inHiddenGroup = new[] { disabled.GetCurrentState(), hidden.GetCurrentState(), later.GetCurrentState() };
            group[0].groupState = ObjectState.Disabled;
            UIManager.ChangeGroupStates(group);
            var inDisabledGroup = new[] { disabled.GetCurrentState(), hidden.GetCurrentState(), later.GetCurrentState() };
            group[0].groupState = ObjectState.Enabled;
            UIManager.ChangeGroupStates(group);

            // Traced: a hidden group hides all three, even the object created after the change. A
            // disabled group disables the two not hidden on their own, while the one created
            // Hidden stays Hidden. An enabled group gives each object back its own state.
            Assert.Equal(new[] { ObjectState.Hidden, ObjectState.Hidden, ObjectState.Hidden }, inHiddenGroup);
            Assert.Equal(new[] { ObjectState.Disabled, ObjectState.Hidden, ObjectState.Disabled }, inDisabledGroup);
            Assert.Equal(new[] { ObjectState.Disabled, ObjectState.Hidden, ObjectState.Enabled }, new[] { disabled.GetCurrentState(), hidden.GetCurrentState(), later.GetCurrentState() });
        }

        [Fact]
        public void DialogShowsItsTextsAndItsButtonsBecomeFsmEvents()
        {
            var prefab = Prefab("Dialog");
            Label(prefab, "Title", "TitleText");
            Label(prefab, "Message", "MessageText");
            // Only Confirm carries a text label, so Texts yields the title, the message and the
            // confirm text in child order.
            Label(Button(prefab, "Confirm", new Vector3(-100f, -150f), "Confirm").transform, "Text", "ConfirmText");
            Button(prefab, "Close", new Vector3(100f, -150f), "Close");
            var view = new FsmObject { Name = "dialog" };
            var show = Action<ShowUIDialogAction>(a => { a.uiObjectPrefab = prefab; a.uiView = view; a.onConfirm = new FsmEvent("CONFIRMED"); a.onClose = new FsmEvent("CLOSED"); });
            var set = Action<SetUIDialogAction>(a =>
            {
                a.uiDialogView = view;
                a.title = "Save";
                a.message = "Keep this page?";
                a.confirmText = "Keep";
                a.closeText = a.yesText = a.noText = a.nextText = a.prevText = string.Empty;
            });
            var asking = new FsmState("Asking", show, set) { Transitions = new[] { new FsmTransition("CONFIRMED", "Kept"), new FsmTransition("CLOSED", "Closed") } };
            var machine = Machine(asking, new FsmState("Kept"), new FsmState("Closed"));

            Frames(15);
            var dialog = show.UIObject;
            // Texts are read before any tap, while the dialog still exists.
            var texts = Texts(dialog);
            // The test expects the Close tap to leave the machine in Asking; the Confirm tap then
            // moves it to Kept and destroys the dialog within 15 frames.
            Tap(dialog.transform.Find("Close").gameObject);
            string afterClose = machine.Fsm.ActiveStateName;
            Tap(dialog.transform.Find("Confirm").gameObject);
            Frames(15);

            Assert.Equal(new[] { "Save", "Keep this page?", "Keep" }, texts);
            Assert.Equal("Asking", afterClose);
            Assert.Equal("Kept", machine.Fsm.ActiveStateName);
            Assert.True(dialog == null);
        }

        [Fact]
        public void SliderTakesItsRangeAndFollowsItsValue()
        {
            var prefab = Prefab("Slider");
            Label(prefab, "Value", "Value");
            FsmObject view = new FsmObject { Name = "slider" };
            FsmInt value = new FsmInt { Name = "volume", Value = 3 };
            // clone true with destroyOnExit false keeps the slider copy after Show finishes and
            // the machine moves to Set; min 2 and max 8 become the view model's range.
            var show = Action<ShowUISliderAction>(a => { a.uiObjectPrefab = prefab; a.clone = true; a.uiView = view; a.destroyOnExit = false; a.max = 8; a.min = 2; });
            // everyFrame makes Set copy the FsmInt into the slider on each frame, so changing
            // value.Value from 3 to 7 shows up one frame later.
            var set = Action<SetUISliderAction>(a => { a.uiSliderView = view; a.value = value; a.everyFrame = true; });
            Machine(State("Show", FsmEvent.FinishedName, "Set", show), new FsmState("Set", set));

            Frames(3);
            // The label is read through the UIView the action stored; the same value is cast to
            // SliderView below to reach its view model.
            var label = ((UIView)view.Value).UIObject.GetComponentInChildren<UILabel>();
            string first = label.text;
            value.Value = 7;
            Frames(1);

            var viewModel = ((PRIVARA.Common.UnityUISystem.UIComponents.Slider.SliderView)view.Value).ViewModel;
            Assert.Equal(new[] { 2, 8 }, new[] { viewModel.MinValue, viewModel.MaxValue });
            Assert.Equal("3", first);
            Assert.Equal("7", label.text);
        }

        [Fact]
        public void DownloadDialogFillsItselfUpToItsCapUntilTheProgressIsSet()
        {
            FsmObject view = new FsmObject { Name = "download" };
            var show = Action<PRIVARA.iBook.UI.ShowUIDownloadDialogAction>(a =>
            {
                a.uiObjectPrefab = Prefab("Download");
                a.uiView = view;
                // With max 10, stepsCount 10 and autoFillMaxPercentage 0.5, auto-fill may climb
                // only to 5; 60 frames (2 s) is well past autoFillTime of 1 s, so the slider sits
                // at that cap.
                a.max = 10;
                a.value = 0;
                a.stepsCount = 10;
                a.autoFillTime = 1f;
                a.autoFillMaxPercentage = 0.5f;
            });
            var set = Action<PRIVARA.iBook.UI.SetUIDownloadDialogAction>(a => { a.uiDownloadView = view; a.value = 9; });
            var machine = Machine(State("Downloading", "DOWNLOADED", "Downloaded", show), new FsmState("Downloaded", set));

            Frames(60);
            var slider = ((PRIVARA.iBook.UI.DownloadDialogView)view.Value).ViewModel.Slider;
            int filled = slider.Value;
            // Fsm.Event moves straight to Downloaded, where SetUIDownloadDialogAction sets the
            // real progress of 9 within one frame.
            machine.Fsm.Event("DOWNLOADED");
            Frames(1);

            Assert.Equal(5, filled);
            Assert.Equal(9, slider.Value);
        }

        [Fact]
        public void TimerCountsDownToItsExpiryEvent()
        {
            var prefab = Prefab("Timer");
            Label(prefab, "Time", "FormattedTime");
            // textFormat 0.00 formats the seconds left; after eight frames the label reads 0.27,
            // which is 0.5 s less seven frames of 1/30 s.
            var show = Action<ShowUITimerAction>(a => { a.uiObjectPrefab = prefab; a.clone = true; a.duration = 0.5f; a.textFormat = "0.00"; a.onExpiredEvent = new FsmEvent("EXPIRED"); });
            var machine = Machine(State("Counting", "EXPIRED", "Expired", show), new FsmState("Expired"));

            Frames(8);
            string shown = show.UIObject.GetComponentInChildren<UILabel>().text;
            string state = machine.Fsm.ActiveStateName;
            // Twenty frames in all run past the 0.5 s (15-frame) duration, so EXPIRED has moved
            // the machine to Expired.
            Frames(12);

            Assert.Equal("0.27", shown);
            Assert.Equal("Counting", state);
            Assert.Equal("Expired", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void ATimerShownAgainIsStoppedAgain()
        {
            var view = new FsmObject { Name = "timer" };
            // With destroyOnExit false the timer survives the exit on STOP, and re-entering
            // Counting on AGAIN shows it again.
            var show = Action<ShowUITimerAction>(a => { a.uiObjectPrefab = Prefab("Timer"); a.destroyOnExit = false; a.uiView = view; a.duration = 0.5f; a.onExpiredEvent = new FsmEvent("EXPIRED"); });
            var stopped = new FsmState("Stopped", Action<StopUITimer>(a => a.uiTimerView = view)) { Transitions = new[] { new FsmTransition("AGAIN", "Counting"), new FsmTransition("EXPIRED", "Expired") } };
            var machine = Machine(State("Counting", "STOP", "Stopped", show), stopped, new FsmState("Expired"));

            Frames(3);
            machine.SendEvent("STOP");
            Frames(1);
            machine.SendEvent("AGAIN");
            Frames(3);
            machine.SendEvent("STOP");
            // Thirty frames (1 s) would outlast the 0.5 s duration, so the machine staying in
            // Stopped shows the second STOP stopped the restarted timer too.
            Frames(30);

            Assert.Equal("Stopped", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void TimerExpiresOnlyBelowZeroAndNotOnceStopped()
        {
            // Built without any machine, so the view model is driven directly.
            var timer = new GameObject("Timer").AddComponent<PRIVARA.Common.UnityUISystem.UIComponents.Timer.TimerView>();
            timer.UIObjectPrefab = Prefab("Timer");
            int expiries = 0;
            timer.ViewModel.OnExpire += () => expiries++;
            timer.ViewModel.Duration = 0.5f;
            timer.ViewModel.Play();
            // A 0.25 s frame makes each frame half of the 0.5 s duration.
            Engine.FrameTime = 0.25f;
            // After two frames the time left is exactly 0 and nothing fires; the third frame takes
            // it below zero and fires OnExpire once.
            Frames(2);
            int atZero = expiries;
            Frames(1);
            int belowZero = expiries;
            // Play followed at once by Stop leaves the timer stopped, so four more frames add no
            // expiry.
            timer.ViewModel.Play();
            timer.ViewModel.Stop();
            Frames(4);
            // Restores the 1/30 s frame the other tests count with, since FrameTime is set on the
            // Engine type and carries over between tests.
            Engine.FrameTime = 1f / 30f;

            Assert.Equal(0, atZero);
            Assert.Equal(1, belowZero);
            Assert.Equal(1, expiries);
        }

        [Fact]
        public void SliderAndTimerShowWithTheActionsOwnDefaults()
        {
            var prefab = Prefab("Slider");
            Label(prefab, "Value", "Value");
            // Only the prefabs are set, so range, value and duration come from the actions' Reset
            // defaults; the test expects the slider to show 5 and the timer to expire within 15
            // frames.
            var slider = Action<ShowUISliderAction>(a => a.uiObjectPrefab = prefab);
            var timer = Action<ShowUITimerAction>(a => { a.uiObjectPrefab = Prefab("Timer"); a.onExpiredEvent = new FsmEvent("EXPIRED"); });
            // Two separate machines run side by side, one for each action.
            Machine(new FsmState("Sliding", slider));
            var machine = Machine(State("Counting", "EXPIRED", "Expired", timer), new FsmState("Expired"));

            Frames(15);

            Assert.True(Shown(slider.UIObject));
            Assert.Equal("5", slider.UIObject.GetComponentInChildren<UILabel>().text);
            Assert.Equal("Expired", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void TooltipOverTargetShowsItsMessage()
        {
            SceneCamera();
            var prefab = Prefab("Overhead");
            prefab.gameObject.AddComponent<TooltipController>();
            Child(prefab.gameObject, "TextLabel", Vector3.zero, typeof(UILabel));
            // No icon is set on the action, and the test expects the IconImage/Foreground sprite
            // to be inactive.
            Child(Child(prefab.gameObject, "IconImage", Vector3.zero), "Foreground", Vector3.zero, typeof(UISprite));
            // An empty FsmOwnerDefault stands for the FSM's owner, the Machine object, which the
            // test expects to become the tooltip's parent.
            var show = Action<ShowUIOverheadAction>(a => { a.target = new FsmOwnerDefault(); a.message = "Tickle me"; a.uiObjectPrefab = prefab; a.uiOverheadSystemObject = new FsmObject(); });
            var machine = Machine(State("Talking", "DONE", "Done", show), new FsmState("Done"));

            Frames(2);
            var tooltip = (UISystemObject)show.uiOverheadSystemObject.Value;
            var parent = tooltip.transform.parent;
            bool iconShown = tooltip.transform.Find("IconImage/Foreground").gameObject.activeSelf;
            string text = tooltip.transform.Find("TextLabel").GetComponent<UILabel>().text;
            // Leaving the state destroys the tooltip, checked below with Unity's == null.
            machine.SendEvent("DONE");
            Frames(1);

            Assert.Same(machine.transform, parent);
            Assert.Equal("Tickle me", text);
            Assert.False(iconShown);
            Assert.True(tooltip == null);
        }

        [Fact]
        public void OverheadUIFollowsItsTarget()
        {
            var sceneCamera = SceneCamera();
            var show = Action<ShowUIOverheadAction>(a => { a.target = new FsmOwnerDefault(); a.message = string.Empty; a.uiObjectPrefab = Prefab("Overhead"); a.isRenderedWithTagert = false; a.uiOverheadSystemObject = new FsmObject(); });
            show.uiObjectPrefab.gameObject.AddComponent<TooltipController>();
            var machine = Machine(new FsmState("Following", show));

            Frames(15);
            // The owner moves after 15 frames. One frame later its point on screen through the
            // scene camera and the overhead's point through its own camera must agree within half
            // a pixel.
            machine.transform.position = new Vector3(2f, 1f, 0f);
            Frames(1);

            var overhead = (UISystemObject)show.uiOverheadSystemObject.Value;
            Vector2 expected = sceneCamera.WorldToScreenPoint(machine.transform.position);
            Vector2 actual = UIManager.FindCamera(overhead.gameObject).WorldToScreenPoint(overhead.transform.position);
            Assert.True((expected - actual).magnitude < 0.5f, actual + " is not " + expected);
        }

        [Fact]
        public void CreditsViewListsTheCreditsFile()
        {
            var prefab = Prefab("Credits");
            // Rows binds RowCollection and copies the Row template for each entry; the template's
            // two labels bind Name1 and Name2.
            var rows = Child(prefab.gameObject, "Rows", Vector3.zero, typeof(NguiItemsSourceBinding));
            var binding = rows.GetComponent<NguiItemsSourceBinding>();
            binding.Path = "RowCollection";
            binding.itemTemplate = Child(rows, "Row", Vector3.zero);
            Label(binding.itemTemplate.transform, "Name1", "Name1");
            Label(binding.itemTemplate.transform, "Name2", "Name2");
            var show = Action<ShowCreditsViewAction>(a => a.uiObjectPrefab = prefab);
            Machine(new FsmState("Credits", show));

            Frames(15);

            // Labels are read in order, two per row; an empty string is a blank name.
            Assert.Equal(new[] { "Credits", "", "", "", "Story and Pictures", "", "The Author", "The Illustrator", "Made by", "", "The Developers", "", "", "" },
                Texts(show.UIObject.transform.Find("Rows")));
        }

        [Fact]
        public void PagedCollectionTurnsPages()
        {
            // Page size 3 with seven items gives three pages, the last holding a single item;
            // PageIndex and ItemIndex count from 1, so page 2 starts at item 4.
            var pages = new PagedCollection<Context>(3);
            for (int i = 0; i < 7; i++)
            {
                pages.Add(new Context());
            }

            pages.GoNext();
            var second = new[] { pages.PageIndex, pages.VisiblePage.Count, pages.ItemIndex };
            pages.GoNext();

            Assert.Equal(new[] { 2, 3, 4 }, second);
            Assert.Equal(new[] { 3, 1, 7, 3 }, new[] { pages.PageIndex, pages.VisiblePage.Count, pages.ItemIndex, pages.PagesCount });
            // On page 3 the single visible item is the item at index 6.
            Assert.Same(pages.GetItem(6), pages.VisiblePage.GetItem(0));
            // Removing index 6, the only item on page 3, cuts the count to two pages and moves the
            // view back to page 2, whose last slot holds the item at index 5.
            pages.Remove(6);
            Assert.Equal(new[] { 2, 3, 4, 2 }, new[] { pages.PageIndex, pages.VisiblePage.Count, pages.ItemIndex, pages.PagesCount });
            Assert.Same(pages.GetItem(5), pages.VisiblePage.GetItem(2));
        }

        [Fact]
        public void PagedCollectionStopsAtItsEndsUnlessCyclic()
        {
            // Five items at three per page make two pages.
            var pages = new PagedCollection<Context>(3);
            for (int i = 0; i < 5; i++)
            {
                pages.Add(new Context());
            }

            var atStart = new[] { pages.IsPrevEnabled, pages.IsNextEnabled };
            // GoPrev on the first page does nothing, and the second GoNext on the last page does
            // nothing either, so the view stays on page 2.
            pages.GoPrev();
            pages.GoNext();
            pages.GoNext();
            var atEnd = new[] { pages.IsPrevEnabled, pages.IsNextEnabled };
            int endPage = pages.PageIndex;
            // With cyclic navigation, GoNext from the last page wraps to page 1, whose first
            // visible item is the item at index 0.
            pages.IsNavigationCyclic = true;
            pages.GoNext();

            Assert.Equal(new[] { false, true }, atStart);
            Assert.Equal(new[] { true, false }, atEnd);
            Assert.Equal(2, endPage);
            Assert.Equal(1, pages.PageIndex);
            Assert.Same(pages.GetItem(0), pages.VisiblePage.GetItem(0));
        }

        [Fact]
        public void ListenToUIEventTurnsAButtonClickIntoAnFsmEvent()
        {
            var prefab = Prefab("Menu");
            Child(prefab.gameObject, "Play", Vector3.zero, typeof(UISprite), typeof(UIButtonMessage));
            var menu = new FsmObject { Name = "menu" };
            // The shown menu stays in menu after Show's state ends, so ListenToUIEvent can read
            // it.
            var show = Action<ShowUIButtonAction>(a => { a.uiObjectPrefab = prefab; a.title = string.Empty; a.destroyOnExit = false; a.uiSystemObject = menu; });
            // uiButton is left empty here, and a tap on Play still raises PLAY.
            var listen = Action<ListenToUIEvent>(a => { a.uiObject = menu; a.uiButton = new FsmGameObject(); a.triggeredEvent = new FsmEvent("PLAY"); });
            var machine = Machine(State("Show", "READY", "Listen", show), State("Listen", "PLAY", "Playing", listen), new FsmState("Playing"));

            Frames(15);
            // READY moves the machine to Listen before the tap, so the listener is active when the
            // tap arrives.
            machine.SendEvent("READY");
            Tap(((UISystemObject)menu.Value).transform.Find("Play").gameObject);

            Assert.Equal("Playing", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void ButtonEventsReachListenersOnlyFromTheChosenButtonOfAnEnabledObject()
        {
            var prefab = Prefab("Menu");
            Child(prefab.gameObject, "Play", new Vector3(-100f, 0f), typeof(UISprite), typeof(UIButtonMessage));
            Child(prefab.gameObject, "Quit", new Vector3(100f, 0f), typeof(UISprite), typeof(UIButtonMessage));
            // Created Disabled, so the first tap on Play raises nothing; otherwise afterQuit would
            // not read Listen.
            var menu = UIManager.CreateUIObject(prefab, ObjectState.Disabled);
            var play = menu.transform.Find("Play").gameObject;
            var listen = Action<ListenToUIEvent>(a => { a.uiObject = new FsmObject { Name = "menu", Value = menu }; a.uiButton = new FsmGameObject { Name = "play", Value = play }; a.triggeredEvent = new FsmEvent("PLAY"); });
            var machine = Machine(State("Listen", "PLAY", "Playing", listen), new FsmState("Playing"));

            Frames(15);
            Tap(play);
            // Once the menu is enabled, a tap on Quit is ignored because only Play was chosen, and
            // the next tap on Play moves the machine to Playing.
            menu.SetState(ObjectState.Enabled);
            Frames(15);
            Tap(menu.transform.Find("Quit").gameObject);
            string afterQuit = machine.Fsm.ActiveStateName;
            Tap(play);

            Assert.Equal("Listen", afterQuit);
            Assert.Equal("Playing", machine.Fsm.ActiveStateName);
        }

        [Fact]
        public void LocaleChangeReachesLocalizedLabels()
        {
            var prefab = Prefab("Sign");
            Child(prefab.gameObject, "Greeting", Vector3.zero, typeof(UILabel), typeof(UILocalize)).GetComponent<UILocalize>().key = "Greeting";
            var sign = UIManager.CreateUIObject(prefab);
            Frames(1);
            string english = sign.GetComponentInChildren<UILabel>().text;

            // The label changes as soon as the locale is set, with no frame in between; the locale
            // is then set back to English US so later tests read English.
            PRIVARALocalization.CurrentLocale = Locale.Spanish;
            string spanish = sign.GetComponentInChildren<UILabel>().text;
            PRIVARALocalization.CurrentLocale = Locale.EnglishUS;

            Assert.Equal("Hello", english);
            Assert.Equal("Hola", spanish);
        }

        [Fact]
        public void FadeActionsTakeAWidgetOutAndBackBetweenTheirEnds()
        {
            var sprite = new GameObject("Sprite").AddComponent<UISprite>();
            // The fade-out takes alpha from 1 to 0 over 0.5 s (15 frames); the fade-in takes it
            // from 0.2 to 0.8 over the same time.
            var fadeOut = new FadeNGUIObjectAction { fadeType = FadeType.FadeOut, objectToFade = sprite, duration = 0.5f };
            var fadeIn = new FadeNGUIObjectAction2 { fadeType = FadeType.FadeIn, objectToFade = sprite, duration = 0.5f, hiddenFadeValue = 0.2f, visibleFadeValue = 0.8f };
            var machine = Machine(State("Out", FsmEvent.FinishedName, "In", fadeOut), new FsmState("In", fadeIn));

            // After 8 frames alpha is 1 - 8/15, checked to three places.
            Frames(8);
            Assert.Equal("Out", machine.Fsm.ActiveStateName);
            Assert.Equal(1f - 8f / 15f, sprite.alpha, 3);
            // After 17 frames the fade-out's 15 frames are done and the fade-in is 2 frames in, at
            // 0.2 + 0.6 * 2/15, checked to two places.
            Frames(9);
            Assert.Equal("In", machine.Fsm.ActiveStateName);
            Assert.Equal(0.2f + 0.6f * 2f / 15f, sprite.alpha, 2);
            // Fourteen more frames finish the fade-in at its visible value of 0.8.
            Frames(14);
            Assert.True(fadeIn.Finished);
            Assert.Equal(0.8f, sprite.alpha);
        }

        [Fact]
        public void SpriteAnimationsStepTheirFramesAndAResetPlaysAgainFromTheFirst()
        {
            var atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
            // Three sprite names that share the prefix UISpriteAnimation is given below.
            atlas.spriteList.AddRange(new[] { "Walk_1", "Walk_2", "Walk_3" }.Select(n => new UIAtlas.Sprite { name = n }));
            var walker = new GameObject("Walker").AddComponent<UISprite>();
            walker.atlas = atlas;
            var animation = walker.gameObject.AddComponent<UISpriteAnimation>();
            // At 10 fps without looping, the walk runs through its three frames and then holds
            // Walk_3.
            animation.framesPerSecond = 10;
            animation.namePrefix = "Walk_";
            animation.loop = false;
            var minkus = new GameObject("Minkus").AddComponent<UISprite>();
            var animator = minkus.gameObject.AddComponent<SpriteAnimator>();
            animator.spriteObject = minkus;
            // The animator steps 24 frames at 12 fps and moves 10 along x over 1 s; 31 frames is
            // just over 1 s, so it shows frame 012 and its move is complete.
            animator.NoOfFrames = 24;
            animator.FramesPerSecond = 12;
            animator.MoveTowards = new Vector2(10f, 0f);
            animator.MoveDuration = 1f;

            Frames(31);
            Assert.Equal("Walk_3", walker.spriteName);
            Assert.Equal("MK_Action_01_LootReact_012", minkus.spriteName);
            Assert.Equal(10f, minkus.transform.position.x, 3);

            // A machine running ResetSpriteAnimationAction sends the walk back to its first frame
            // within one frame.
            Machine(new FsmState("Reset", new ResetSpriteAnimationAction { uiSpriteAnimation = animation }));
            Frames(1);
            Assert.Equal("Walk_1", walker.spriteName);

            var looped = new GameObject("Looped").AddComponent<UISprite>();
            var loop = looped.gameObject.AddComponent<SpriteAnimator>();
            loop.spriteObject = looped;
            // A looping three-frame animator at 20 fps; the test expects it to pass from its third
            // frame back to its first on the next frame.
            loop.NoOfFrames = 3;
            loop.FramesPerSecond = 20;
            loop.isLoop = true;
            Frames(6);
            Assert.Equal("MK_Action_01_LootReact_003", looped.spriteName);
            Frames(1);
            Assert.Equal("MK_Action_01_LootReact_001", looped.spriteName);
        }
    }
}
