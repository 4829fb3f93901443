/*
 * Drives a three-state PlayMaker machine through engine frames to check the action lifecycle, the
 * FINISHED transition, an unknown event being ignored and a named event moving between states.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    public class FsmTests : TestEngine
    {
        private class StepsAction : FsmStateAction
        {
            public readonly List<string> Calls = new List<string>();
            public int UpdatesToFinish;

            public override void OnEnter()
            {
                Calls.Add("enter");
            }

            public override void OnUpdate()
            {
                Calls.Add("update");
                // The count is decremented before the check, so Finish comes on exactly the Nth
                // update; an action left at 0, like the one in Last, goes negative and never
                // finishes.
                if (--UpdatesToFinish == 0)
                {
                    Finish();
                }
            }
        }

        [Fact]
        public void ActionRunsUntilFinishedAndEventsTakeTransitions()
        {
            var first = new StepsAction { UpdatesToFinish = 2 };
            var fsmComponent = new GameObject("Machine").AddComponent<PlayMakerFSM>();
            fsmComponent.Fsm.States = new[]
            {
                new FsmState("First", first) { Transitions = new[] { new FsmTransition(FsmEvent.FinishedName, "Waiting") } },
                new FsmState("Waiting") { Transitions = new[] { new FsmTransition("GO", "Last") } },
                new FsmState("Last", new StepsAction()),
            };

            // Four frames cover entering First and its two updates, after which FINISHED leads to
            // Waiting, which has no action; UNKNOWN has no transition and leaves the state as it
            // is.
            Frames(4);
            fsmComponent.SendEvent("UNKNOWN");
            Assert.Equal("Waiting", fsmComponent.Fsm.ActiveStateName);
            fsmComponent.SendEvent("GO");

            Assert.Equal(new[] { "enter", "update", "update" }, first.Calls);
            Assert.Equal("Last", fsmComponent.Fsm.ActiveStateName);
            Assert.Same(fsmComponent.gameObject, first.Owner);
        }
    }
}
