/*
 * Holds a Stack of FsmObject in a serializable Unity object. Value and ToString both work on the
 * one stack reference it keeps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmObjectStack : Object
	{
		[SerializeField]
		private Stack<FsmObject> _value = new Stack<FsmObject>();

	    public FsmObjectStack() : base() { }
	    /// <summary>
	    /// Takes source's stack by reference, so later changes through either object affect both. A
	    /// null source is ignored.
	    /// </summary>
	    public FsmObjectStack(FsmObjectStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmObject> Value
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

        public static implicit operator FsmObjectStack(Stack<FsmObject> value)
        {
            return new FsmObjectStack { _value = value };
        }
    }
}
