/*
 * Stores a Stack of FsmVector3 in a serializable Unity object, held by reference and empty until
 * it is pushed to or replaced.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmVector3Stack : Object
	{
		[SerializeField]
		private Stack<FsmVector3> _value = new Stack<FsmVector3>();

	    public FsmVector3Stack() : base() { }
	    public FsmVector3Stack(FsmVector3Stack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmVector3> Value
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
		    // Returns Stack's ToString, which gives the type name, not the vectors. A null Value
		    // throws here.
		    return _value.ToString();
	    }

        public static implicit operator FsmVector3Stack(Stack<FsmVector3> value)
        {
            return new FsmVector3Stack { _value = value };
        }
    }
}
