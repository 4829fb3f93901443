// Plain stand-in for the PlayMaker runtime's state machine. A graph is built in code: states hold
// actions and transitions on events. Entering a state runs each action's OnEnter; every frame the
// unfinished actions run OnUpdate until they call Finish; when all have finished the state sends
// FINISHED. Fsm.Event takes the active state's transition for the event, or a global one.
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        public const string FinishedName = "FINISHED";

        public FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public static FsmEvent Finished
        {
            get { return new FsmEvent(FinishedName); }
        }
    }

    public class FsmTransition
    {
        public FsmTransition(string eventName, string toState)
        {
            EventName = eventName;
            ToState = toState;
        }

        public string EventName { get; private set; }

        public string ToState { get; private set; }
    }

    public class FsmState
    {
        public FsmState(string name, params FsmStateAction[] actions)
        {
            Name = name;
            Actions = actions;
            Transitions = new FsmTransition[0];
        }

        public string Name { get; private set; }

        public FsmStateAction[] Actions { get; private set; }

        public FsmTransition[] Transitions { get; set; }

        public Fsm Fsm { get; internal set; }

        internal bool finishedSent;
    }

    public class Fsm
    {
        private FsmState[] _states = new FsmState[0];

        public string Name { get; set; }

        public MonoBehaviour Owner { get; internal set; }

        public GameObject GameObject
        {
            get { return Owner == null ? null : Owner.gameObject; }
        }

        public FsmState[] States
        {
            get { return _states; }
            set
            {
                _states = value;
                foreach (var state in _states)
                {
                    state.Fsm = this;
                    foreach (var action in state.Actions)
                    {
                        action.Fsm = this;
                        action.State = state;
                    }
                }
            }
        }

        public FsmTransition[] GlobalTransitions { get; set; } = new FsmTransition[0];

        public FsmState ActiveState { get; private set; }

        public string ActiveStateName
        {
            get { return ActiveState == null ? null : ActiveState.Name; }
        }

        /// <summary>Enters the first state.</summary>
        public void Start()
        {
            if (ActiveState == null && _states.Length > 0)
            {
                SwitchState(_states[0]);
            }
        }

        /// <summary>One frame of the active state: OnUpdate for each action not yet finished.</summary>
        public void Update()
        {
            var state = ActiveState;
            if (state == null)
            {
                return;
            }

            foreach (var action in state.Actions)
            {
                if (!action.Finished)
                {
                    action.OnUpdate();
                    if (ActiveState != state)
                    {
                        return;
                    }
                }
            }

            CheckFinished(state);
        }

        public void OnGUI()
        {
            if (ActiveState != null)
            {
                foreach (var action in ActiveState.Actions.Where(a => !a.Finished))
                {
                    action.OnGUI();
                }
            }
        }

        public void Event(string eventName)
        {
            Event(new FsmEvent(eventName));
        }

        /// <summary>Takes the active state's transition for the event, else a global one; unknown events do nothing.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || ActiveState == null)
            {
                return;
            }

            var transition = ActiveState.Transitions.Concat(GlobalTransitions).FirstOrDefault(t => t.EventName == fsmEvent.Name);
            var target = transition == null ? null : _states.FirstOrDefault(s => s.Name == transition.ToState);
            if (target != null)
            {
                SwitchState(target);
            }
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                return null;
            }

            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;
        }

        private void SwitchState(FsmState state)
        {
            if (ActiveState != null)
            {
                foreach (var action in ActiveState.Actions)
                {
                    action.OnExit();
                }
            }

            ActiveState = state;
            state.finishedSent = false;
            foreach (var action in state.Actions)
            {
                action.Finished = false;
            }

            foreach (var action in state.Actions)
            {
                action.OnEnter();
                if (ActiveState != state)
                {
                    return;
                }
            }

            CheckFinished(state);
        }

        private void CheckFinished(FsmState state)
        {
            if (ActiveState == state && !state.finishedSent && state.Actions.All(a => a.Finished))
            {
                state.finishedSent = true;
                Event(FsmEvent.Finished);
            }
        }
    }

    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }

        public FsmState State { get; internal set; }

        public GameObject Owner
        {
            get { return Fsm == null ? null : Fsm.GameObject; }
        }

        public bool Finished { get; internal set; }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnGUI()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual string ErrorCheck()
        {
            return string.Empty;
        }

        public void Finish()
        {
            Finished = true;
        }
    }
}
