/*
 * Holds a Stack of FsmColor inside a serializable Unity object. The stack is kept by reference and
 * starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Variables
{
	[System.Serializable]
	public class FsmColorStack : Object
	{
		[SerializeField]
		private Stack<FsmColor> _value = new Stack<FsmColor>();

	    public FsmColorStack() : base() { }
	    /// <summary>
	    /// Reuses the very stack of source instead of copying it. With a null source, the new empty
	    /// stack stays.
	    /// </summary>
	    public FsmColorStack(FsmColorStack source) : base() { if (source != null) { _value = source.Value; } }

		public Stack<FsmColor> Value 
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

	    public static implicit operator FsmColorStack(Stack<FsmColor> value)
		{
	        return new FsmColorStack { _value = value };
		}
	}
}
