/*
 * Keeps a Stack of FsmRect in a serializable Unity object so a stack of rectangles can be stored
 * and passed as one value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmRectStack : Object
	{
		[SerializeField]
		private Stack<FsmRect> _value = new Stack<FsmRect>();

	    public FsmRectStack() : base() { }
	    public FsmRectStack(FsmRectStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmRect> Value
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
        /// Converts a plain Stack implicitly by wrapping it as it is, so no items are copied.
        /// </summary>
        public static implicit operator FsmRectStack(Stack<FsmRect> value)
        {
            return new FsmRectStack { _value = value };
        }
    }
}
