/*
 * Wraps a Stack of FsmMaterial in a serializable Unity object so a whole stack of materials is
 * passed as one value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmMaterialStack : Object
	{
		[SerializeField]
		private Stack<FsmMaterial> _value = new Stack<FsmMaterial>();

	    public FsmMaterialStack() : base() { }
	    public FsmMaterialStack(FsmMaterialStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmMaterial> Value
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
        /// Lets a plain Stack be assigned where this type is expected. The wrapper keeps that exact
        /// stack, uncopied, even if it is null.
        /// </summary>
        public static implicit operator FsmMaterialStack(Stack<FsmMaterial> value)
        {
            return new FsmMaterialStack { _value = value };
        }
    }
}
