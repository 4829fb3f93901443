/*
 * Boxes any value as a serializable Unity object with a single untyped Value slot, which starts as
 * null.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmTargetableObject : Object
	{
		[SerializeField]
		private object _value;

	    public FsmTargetableObject() : base() { }
	    public FsmTargetableObject(object source) : base() { if (source != null) { _value = source; } }

        public object Value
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
		    // Forwards to the held value's ToString, so a null Value throws.
		    return _value.ToString();
	    }
    }
}
