/*
 * NullState is 0, so a default-initialized value reads as NullState.
 */
using UnityEngine;
namespace PRIVARA.Common.UnityUISystem.Core
{
	public enum ObjectState
	{

		NullState,

		Initializing,

		Enabled,

		Disabled,

		Hidden,

		Closed
	}
}
