using System;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityUISystem.UIComponents.Buttons;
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
        private readonly GameObject _prefabs = new GameObject("Prefabs");

        public UITests()
        {
            _prefabs.SetActive(false);
            Program.CreateUIRoot();
        }

        private UISystemObject Prefab(string name)
        {
            var root = Child(_prefabs, name, Vector3.zero, typeof(UIPanel), typeof(NguiDataContext));
            return root.AddComponent<UISystemObject>();
        }

        private static GameObject Child(GameObject parent, string name, Vector3 position, params Type[] components)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child.transform.localPosition = position;
            foreach (var type in components)
            {
                child.AddComponent(type);
            }
            return child;
        }

        private static GameObject Label(Component parent, string name, string path)
        {
            var label = Child(parent.gameObject, name, Vector3.zero, typeof(UILabel), typeof(NguiTextBinding));
            label.GetComponent<NguiTextBinding>().Path = path;
            return label;
        }

        private static GameObject Button(Component parent, string name, Vector3 position, string command)
        {
            var button = Child(parent.gameObject, name, position, typeof(UISprite), typeof(NguiCommandBinding));
            button.GetComponent<NguiCommandBinding>().Path = command;
            return button;
        }

        private static T Action<T>(Action<T> setup) where T : FsmStateAction, new()
        {
            var action = new T();
            action.Reset();
            setup(action);
            return action;
        }

        private static PlayMakerFSM Machine(params FsmState[] states)
        {
            var machine = new GameObject("Machine").AddComponent<PlayMakerFSM>();
            machine.Fsm.States = states;
            return machine;
        }

        private static FsmState State(string name, string eventName, string toState, params FsmStateAction[] actions)
        {
            return new FsmState(name, actions) { Transitions = new[] { new FsmTransition(eventName, toState) } };
        }

        /// <summary>A finger down and up on the object's centre, a frame each.</summary>
        private static void Tap(GameObject target)
        {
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
            var show = Action<ShowUIButtonAction>(a => { a.uiObjectPrefab = prefab; a.title = "Play"; a.onClickEvent = new FsmEvent("PLAY"); });
            var machine = Machine(State("Showing", "PLAY", "Played", show), new FsmState("Played"));

            Frames(15);
            var uiObject = show.UIObject;
            Assert.Equal("Play", uiObject.transform.Find("Button/Title").GetComponent<UILabel>().text);
            Tap(uiObject.transform.Find("Button").gameObject);

            Assert.Equal("Played", machine.Fsm.ActiveStateName);
        }
    }
}
