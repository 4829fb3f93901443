/*
 * One state of FSM: a transition table, an optional guard, leave and denied handlers, and a single
 * enter handler stored untyped together with its argument count. Each setup method returns this,
 * so wiring can be chained, e.g. CreateState(A).AddTransition(Go, B).AssignOnEnter(handler). FSM
 * calls CanTransit, then LeaveState on this state and the target's EnterState overload, or
 * TransitionDenied when the guard refuses. Every handler is optional, and with no guard all mapped
 * transitions are allowed.
 */
using System;
using System.Collections.Generic;

namespace PRIVARA.Common.UnityHelpers.FSM
{
    public class FSMState<TTransition, TState>
        where TTransition : struct, IComparable, IFormattable, IConvertible
        where TState : struct, IComparable, IFormattable, IConvertible
    {
        public const int NULL_TRANSITION = 0;
        public const int NULL_STATE_ID = 0;

        TState _stateID;
        /// <summary>
        /// At most one target per transition; the first mapping added wins.
        /// </summary>
        Dictionary<TTransition, TState> _transitions = new Dictionary<TTransition, TState>();
        Func<TTransition, bool> CanTransitFunc;
        Action OnLeave;
        Action<TTransition> OnTransitionDenied;

        /// <summary>
        /// _onEnter holds a delegate of one of six shapes and _onEnterArgCount records which, so
        /// only the EnterState overload with that many arguments invokes it.
        /// </summary>
        ArgCount _onEnterArgCount;
        object _onEnter;
        private enum ArgCount
        {
            None = 0,
            One,
            Two,
            Three,
            Four,
            Five
        }

        public FSMState(TState state) {
            _stateID = state;
        }

        public TState ID
        {
            get { return _stateID; }
        }

        public FSMState<TTransition, TState> AddTransition(TTransition transition, TState toState) {
            // A repeated transition is ignored, so AddTransition(Go, B) followed by
            // AddTransition(Go, C) keeps B.
            if (!_transitions.ContainsKey(transition))
            {
                _transitions.Add(transition, toState);
            }

            return this;
        }

        /// <summary>
        /// Checks ContainsKey before indexing, so an unmapped transition never throws
        /// KeyNotFoundException.
        /// </summary>
        public TState GetOutputState(TTransition transition) {
            if (_transitions.ContainsKey(transition))
            {
                return _transitions[transition];
            }
            // Unmapped transitions return the zero value of TState (NULL_STATE_ID).
            return default(TState);
        }

        #region OnEnter()

        /// <summary>
        /// Each AssignOnEnter replaces any earlier enter handler whatever its arity; a state holds
        /// one enter handler at a time.
        /// </summary>
        public FSMState<TTransition, TState> AssignOnEnter(Action onEnter)
        {
            // Passing null clears the handler, after which every EnterState overload does nothing.
            _onEnter = onEnter;
            _onEnterArgCount = ArgCount.None;
            return this;
        }

        public FSMState<TTransition, TState> AssignOnEnter<T>(Action<T> onEnter)
        {
            _onEnter = onEnter;
            _onEnterArgCount = ArgCount.One;
            return this;
        }

        public FSMState<TTransition, TState> AssignOnEnter<T, U>(Action<T, U> onEnter)
        {
            _onEnter = onEnter;
            _onEnterArgCount = ArgCount.Two;
            return this;
        }

        public FSMState<TTransition, TState> AssignOnEnter<T, U, V>(Action<T, U, V> onEnter)
        {
            _onEnter = onEnter;
            _onEnterArgCount = ArgCount.Three;
            return this;
        }
        public FSMState<TTransition, TState> AssignOnEnter<T, U, V, W>(Action<T, U, V, W> onEnter)
        {
            _onEnter = onEnter;
            _onEnterArgCount = ArgCount.Four;
            return this;
        }
        public FSMState<TTransition, TState> AssignOnEnter<T, U, V, W, X>(Action<T, U, V, W, X> onEnter)
        {
            _onEnter = onEnter;
            _onEnterArgCount = ArgCount.Five;
            return this;
        }


        /// <summary>
        /// A count mismatch is skipped without error, e.g. a one-argument handler entered with no
        /// arguments does nothing.
        /// </summary>
        public void EnterState() {
            if (_onEnterArgCount == ArgCount.None && _onEnter != null)
            {
                ((Action)_onEnter)();
            }
        }

        public void EnterState<T>(T arg0) {
            // The stored delegate is cast to Action<T> using the caller's T, so an argument type
            // incompatible with the registered handler throws InvalidCastException.
            if (_onEnterArgCount == ArgCount.One && _onEnter != null)
            {
                ((Action<T>)_onEnter)(arg0);
            }
        }

        public void EnterState<T, U>(T arg0, U arg1) {
            if (_onEnterArgCount == ArgCount.Two && _onEnter != null)
            {
                ((Action<T, U>)_onEnter)(arg0, arg1);
            }
        }

        public void EnterState<T, U, V>(T arg0, U arg1, V arg2) {
            if (_onEnterArgCount == ArgCount.Three && _onEnter != null)
            {
                ((Action<T, U, V>)_onEnter)(arg0, arg1, arg2);
            }
        }

        public void EnterState<T, U, V, W>(T arg0, U arg1, V arg2, W arg3) {
            if (_onEnterArgCount == ArgCount.Four && _onEnter != null)
            {
                ((Action<T, U, V, W>)_onEnter)(arg0, arg1, arg2, arg3);
            }
        }

        /// <summary>
        /// Five arguments is the widest enter handler supported, matching FSM's widest
        /// PerformTransition.
        /// </summary>
        public void EnterState<T, U, V, W, X>(T arg0, U arg1, V arg2, W arg3, X arg4) {
            if (_onEnterArgCount == ArgCount.Five && _onEnter != null)
            {
                ((Action<T, U, V, W, X>)_onEnter)(arg0, arg1, arg2, arg3, arg4);
            }
        }

        #endregion //OnEnter

        #region OnLeave

        public FSMState<TTransition, TState> AssignOnLeave(Action onLeave)
        {
            // Replaces rather than adds to any earlier leave handler.
            OnLeave = onLeave;
            return this;
        }

        /// <summary>
        /// FSM calls this after the guard passes and before switching state; a transition requested
        /// from here is refused because FSM's busy flag is still set.
        /// </summary>
        public void LeaveState() {
            if (OnLeave != null)
            {
                OnLeave();
            }
        }

        #endregion //OnLeave

        #region TransitionDenied

        /// <summary>
        /// The handler receives the refused transition and runs after FSM has cleared its busy
        /// flag.
        /// </summary>
        public FSMState<TTransition, TState> AssignOnTransitionDenied(Action<TTransition> onTransitionDenied)
        {
            OnTransitionDenied = onTransitionDenied;
            return this;
        }

        public void TransitionDenied(TTransition transition) {
            if (OnTransitionDenied != null)
            {
                OnTransitionDenied(transition);
            }
        }

        #endregion //TransitionDenied

        #region CanTransit

        public FSMState<TTransition, TState> AssignCanTransitFunc(Func<TTransition, bool> canTransitFunc)
        {
            CanTransitFunc = canTransitFunc;
            return this;
        }

        /// <summary>
        /// FSM calls this only after the target state was found, with its busy flag set.
        /// </summary>
        public bool CanTransit(TTransition transition) {
            if (CanTransitFunc != null)
            {
                return CanTransitFunc(transition);
            }
            return true;
        }

        #endregion //CanTransit
    }
}
