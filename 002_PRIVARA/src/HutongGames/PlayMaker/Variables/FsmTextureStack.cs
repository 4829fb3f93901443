/*
 * Holds a Stack of FsmTexture in a serializable Unity object, empty by default, and exposes that
 * stack instance through Value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmTextureStack : Object
	{
		[SerializeField]
		private Stack<FsmTexture> _value = new Stack<FsmTexture>();

	    public FsmTextureStack() : base() { }
	    public FsmTextureStack(FsmTextureStack source) : base() { if (source != null) { _value = source.Value; } }

        public Stack<FsmTexture> Value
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
        /// Wraps the given stack directly, so pushes made later on the original stack also appear
        /// through this wrapper.
        /// </summary>
        public static implicit operator FsmTextureStack(Stack<FsmTexture> value)
        {
            return new FsmTextureStack { _value = value };
        }
    }
}
