/*
 * Keeps a Stack of FsmFloat in a serializable Unity object so the whole stack travels as one
 * value, starting empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmFloatStack : Object
	{
		[SerializeField]
		private Stack<FsmFloat> _value = new Stack<FsmFloat>();

	    public FsmFloatStack() : base() { }
	    public FsmFloatStack(FsmFloatStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmFloat> Value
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

        /// <summary>
        /// Wraps the given stack without copying it. A null stack gives a wrapper whose ToString
        /// throws.
        /// </summary>
        public static implicit operator FsmFloatStack(Stack<FsmFloat> value)
        {
            return new FsmFloatStack { _value = value };
        }
    }
}
