/*
 * Stores a Stack of FsmInt in a serializable Unity object, empty at first, with Value exposing
 * that same stack instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
    [System.Serializable]
    public class FsmIntStack : Object
    {
        [SerializeField]
        private Stack<FsmInt> _value = new Stack<FsmInt>();

	    public FsmIntStack() : base() { }
	    public FsmIntStack(FsmIntStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmInt> Value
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

	    /// <summary>
	    /// Calls the stack's own ToString, which for Stack gives its type name rather than the
	    /// items it holds.
	    /// </summary>
	    public override string ToString()
	    {
		    return _value.ToString();
	    }

        public static implicit operator FsmIntStack(Stack<FsmInt> value)
        {
            return new FsmIntStack { _value = value };
        }
    }
}
