/*
 * Wraps a Stack of FsmVector2 in a serializable Unity object so a stack of 2D vectors moves as one
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmVector2Stack : Object
	{
		[SerializeField]
		private Stack<FsmVector2> _value = new Stack<FsmVector2>();
        
	    public FsmVector2Stack() : base() { }
	    /// <summary>
	    /// Keeps the same stack instance as source instead of a copy. When source is null, the
	    /// default empty stack remains.
	    /// </summary>
	    public FsmVector2Stack(FsmVector2Stack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmVector2> Value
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

        public static implicit operator FsmVector2Stack(Stack<FsmVector2> value)
        {
            return new FsmVector2Stack { _value = value };
        }
    }
}
