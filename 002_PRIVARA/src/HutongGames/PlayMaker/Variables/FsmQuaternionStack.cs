/*
 * Wraps a Stack of FsmQuaternion in a serializable Unity object, beginning with an empty stack and
 * holding it by reference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmQuaternionStack : Object
	{
		[SerializeField]
		private Stack<FsmQuaternion> _value = new Stack<FsmQuaternion>();

	    public FsmQuaternionStack() : base() { }
	    public FsmQuaternionStack(FsmQuaternionStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmQuaternion> Value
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
		    // Delegates to Stack's ToString, which names the type rather than listing rotations.
		    // It throws if Value was set to null.
		    return _value.ToString();
	    }

        public static implicit operator FsmQuaternionStack(Stack<FsmQuaternion> value)
        {
            return new FsmQuaternionStack { _value = value };
        }
    }
}
