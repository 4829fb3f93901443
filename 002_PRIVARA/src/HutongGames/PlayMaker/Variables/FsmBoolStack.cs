/*
 * Wraps a Stack of FsmBool in a serializable Unity object and holds the stack by reference.
 * Neither the copy constructor nor the conversion copies its items.
 */
namespace HutongGames.PlayMaker.Variables
{
    using System;
    using System.Collections.Generic;
	[Serializable]
    public class FsmBoolStack : UnityEngine.Object
    {
        [UnityEngine.SerializeField]
        private Stack<FsmBool> _value = new Stack<FsmBool>();

		public FsmBoolStack() : base() { }
		/// <summary>
		/// Shares source's stack, so pushes through either wrapper show in both. A null source
		/// keeps a fresh empty stack.
		/// </summary>
		public FsmBoolStack(FsmBoolStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmBool> Value
	    {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
	    }

	    public override string ToString()
	    {
		    return _value.ToString();
	    }

        public static implicit operator FsmBoolStack(Stack<FsmBool> value)
        {
            return new FsmBoolStack { _value = value };
        }
    }
}
