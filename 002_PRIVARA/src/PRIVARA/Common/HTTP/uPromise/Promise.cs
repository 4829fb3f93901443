using System;
using System.Collections.Generic;

namespace PRIVARA.Common.HTTP.uPromise
{
    /// <summary>
    /// A value that arrives later. Done callbacks run when it is resolved and Fail callbacks when
    /// it is rejected; one attached after that runs at once. Both return the promise, so they
    /// chain.
    /// </summary>
    public class Promise<T>
    {
        private readonly List<Action<T>> _doneCallbacks = new List<Action<T>>();
        private readonly List<Action<T>> _failCallbacks = new List<Action<T>>();
        private T _value;

        public Promise()
        {
            State = PromiseState.Pending;
        }

        public PromiseState State { get; private set; }

        public Promise<T> Done(Action<T> callback)
        {
            return Attach(_doneCallbacks, callback, PromiseState.Resolved);
        }

        public Promise<T> Fail(Action<T> callback)
        {
            return Attach(_failCallbacks, callback, PromiseState.Rejected);
        }

        public void Resolve(T value)
        {
            Settle(PromiseState.Resolved, value, _doneCallbacks);
        }

        public void Reject(T value)
        {
            Settle(PromiseState.Rejected, value, _failCallbacks);
        }

        private Promise<T> Attach(List<Action<T>> callbacks, Action<T> callback, PromiseState runsOn)
        {
            if (State == PromiseState.Pending)
            {
                callbacks.Add(callback);
            }
            else if (State == runsOn)
            {
                callback(_value);
            }

            return this;
        }

        private void Settle(PromiseState state, T value, List<Action<T>> callbacks)
        {
            // Only the first settlement counts.
            if (State != PromiseState.Pending)
            {
                return;
            }

            State = state;
            _value = value;
            foreach (var callback in callbacks)
            {
                callback(value);
            }

            _doneCallbacks.Clear();
            _failCallbacks.Clear();
        }
    }
}
