/*
 * Wraps a Stack of FsmString in a serializable Unity object. The setter swaps in a new stack
 * reference without copying.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmStringStack : Object
	{
		[SerializeField]
		private Stack<FsmString> _value = new Stack<FsmString>();

	    public FsmStringStack() : base() { }
	    /// <summary>
	    /// Shares rather than copies source's stack, so both wrappers see the same pushes and pops.
	    /// A null source keeps an empty stack.
	    /// </summary>
	    public FsmStringStack(FsmStringStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmString> Value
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

        public static implicit operator FsmStringStack(Stack<FsmString> value)
        {
            return new FsmStringStack { _value = value };
        }
    }
}
