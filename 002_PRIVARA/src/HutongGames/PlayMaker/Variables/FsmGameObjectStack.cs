/*
 * Wraps a Stack of FsmGameObject in a serializable Unity object. Reads and writes go straight to
 * the held stack reference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmGameObjectStack : Object
	{
		[SerializeField]
		private Stack<FsmGameObject> _value = new Stack<FsmGameObject>();

	    public FsmGameObjectStack() : base() { }
	    /// <summary>
	    /// Copies the reference, not the items, so both wrappers then share one stack. A null
	    /// source leaves a fresh empty one.
	    /// </summary>
	    public FsmGameObjectStack(FsmGameObjectStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmGameObject> Value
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

        public static implicit operator FsmGameObjectStack(Stack<FsmGameObject> value)
        {
            return new FsmGameObjectStack { _value = value };
        }
    }
}
