/*
 * Generic finite-state machine keyed by enum-like value types. States are created and wired before
 * Start; afterwards PerformTransition finds the target through the current state's transition
 * table, asks that state's guard, runs its leave handler, swaps the current state and calls the
 * new state's enter handler with up to five arguments. A busy flag refuses transitions requested
 * while the guard or leave handler runs. Failed transitions are logged and return false; adding a
 * state after Start throws instead.
 */
using PRIVARA.Common.UnityLogger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIVARA.Common.UnityHelpers.FSM
{
  public class FSM<TTransition, TState>
    where TTransition : struct, IComparable, IFormattable, IConvertible
    where TState : struct, IComparable, IFormattable, IConvertible
  {
    /// <summary>
    /// Null until Start succeeds; CreateState and PerformTransition use it to tell setup from
    /// running.
    /// </summary>
    FSMState<TTransition, TState> _currentState;
    Dictionary<TState, FSMState<TTransition, TState>> _states = new Dictionary<TState, FSMState<TTransition, TState>>();

    /// <summary>
    /// Set only from just before the guard call until the state swap; an exception from the guard
    /// or leave handler leaves it set, after which every transition is refused.
    /// </summary>
    bool _inTransition = false;
    string _name = "FSM";
    public FSM(string fsmName = "FSM") {
      _name = fsmName;
    }

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    [Obsolete( "This property is not neccessary and will be removed as it encourages incorrect FSM usage.", false )]
    public TState CurrentStateID
    {
      get
      {
        return _currentState.ID;
      }
    }

    private void Log(string logString, params object[] args) {
      // Tags each message with the FSM name, e.g. a machine named "Player" logs under
      // "FSM.Player".
      PRIVARADebug.LogDebug(string.Format("FSM.{0}", Name), string.Format(logString, args));
    }

    private void LogVerbose(string logString, params object[] args) {
      // Verbose messages are dropped unless Settings.VerboseLogging is true at call time.
      if( Settings.VerboseLogging ) {
        Log(logString, args);
      }
    }


    /// <summary>
    /// Creates a new state or returns the current state if it already exists in the FSM
    /// </summary>
    /// <param name="newStateId"></param>
    /// <returns></returns>
    public FSMState<TTransition, TState> CreateState(TState newStateId)
    {
      // Once Start has set a current state the state set is fixed, and adding one throws rather
      // than logging.
      if (_currentState != null)
      {
        throw new Exception(string.Format("FSM::CreateState({0});  Cannot add states after FSM has started.", newStateId));
      }

      // A duplicate ID returns the existing state, so setup calls through either reference act on
      // the same object.
      if (_states.ContainsKey(newStateId))
      {
        return _states[newStateId];
      }

      var newState = new FSMState<TTransition, TState>(newStateId);
      _states.Add(newStateId, newState);

      return newState;
    }

    public void Start(TState startState)
    {
      // A second Start is ignored, so the machine cannot be restarted into another state this way.
      if (_currentState != null)
      {
        LogVerbose("Cannot start FSM. FSM already started.");
        return;
      }

      // An unknown start state leaves the FSM unstarted, and later transitions log and return
      // false.
      if (!_states.ContainsKey(startState))
      {
        Log("Cannot find state {0} to start FSM.", startState);
        return;
      }

      LogVerbose("Starting FSM in state {0}.", startState);
      _currentState = _states[startState];
      // Start calls the parameterless enter handler, so a start state whose handler expects
      // arguments runs nothing here.
      _currentState.EnterState();
    }


    public bool PerformTransition(TTransition transition)
    {
      // Each shorter overload pads the missing arguments with null objects and forwards to the
      // five-argument form.
      return PerformTransition<object, object, object, object, object>(transition, null, null, null, null, null);
    }

    public bool PerformTransition<T>(TTransition transition, T arg0)
    {
      return PerformTransition<T, object, object, object, object>(transition, arg0, null, null, null, null);
    }

    public bool PerformTransition<T, U>(TTransition transition, T arg0, U arg1)
    {
      return PerformTransition<T, U, object, object, object>(transition, arg0, arg1, null, null, null);
    }

    public bool PerformTransition<T, U, V>(TTransition transition, T arg0, U arg1, V arg2)
    {
      return PerformTransition<T, U, V, object, object>(transition, arg0, arg1, arg2, null, null);
    }
    public bool PerformTransition<T, U, V, W>(TTransition transition, T arg0, U arg1, V arg2, W arg3)
    {
      return PerformTransition<T, U, V, W, object>(transition, arg0, arg1, arg2, arg3, null);
    }
    public bool PerformTransition<T, U, V, W, X>(TTransition transition, T arg0, U arg1, V arg2, W arg3, X arg4)
    {
      if (_currentState == null)
      {
        Log("Cannot perform transition. No states have been added.");
        return false;
      }

      if (_inTransition)
      {
        Log("Cannot perform transition. Already transiting. Do not perform transtitons from an OnLeave handler.");
        return false;
      }

      // An unmapped transition yields NULL_STATE_ID (0), which passes this check only if a state
      // with that ID was created.
      var outputState = _currentState.GetOutputState(transition);
      if (!_states.ContainsKey(outputState))
      {
        LogVerbose("Invalid transition  ({0}) --[{1}]--> ?", _currentState.ID, transition);
        return false;
      }

      // So we don't perform transitions from OnLeave callbacks.
      LogVerbose("Valid transition  ({0}) --[{1}]--> ({2})", _currentState.ID, transition, outputState);
      _inTransition = true;
      // A refusal from the guard leaves the current state unchanged and notifies its denied
      // handler.
      if (_currentState.CanTransit(transition))
      {
        _currentState.LeaveState();
        _currentState = _states[outputState];
        // Cleared before the enter handler runs, so that handler may itself trigger the next
        // transition.
        _inTransition = false;

        // The enter overload is chosen by the last non-null argument: (t, x, null) calls the
        // one-argument handler, while (t, null, y) calls the two-argument one; the handler then
        // runs only if its registered argument count matches.
        if (arg4 != null)
        {
          _currentState.EnterState(arg0, arg1, arg2, arg3, arg4);
        }
        else if (arg3 != null)
        {
          _currentState.EnterState(arg0, arg1, arg2, arg3);
        }
        else if (arg2 != null)
        {
          _currentState.EnterState(arg0, arg1, arg2);
        }
        else if (arg1 != null)
        {
          _currentState.EnterState(arg0, arg1);
        }
        else if (arg0 != null)
        {
          _currentState.EnterState(arg0);
        }
        else
        {
          _currentState.EnterState();
        }

        return true;
      }

      // Cleared before the denied handler runs, so that handler may request another transition.
      _inTransition = false;
      _currentState.TransitionDenied(transition);
      return false;
    }

    /// <summary>
    /// So that we can get some kind of a string describing the FSM.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return string.Format("FSM({0}) > {1}", Name, _currentState.ID);
    }
  }
}
