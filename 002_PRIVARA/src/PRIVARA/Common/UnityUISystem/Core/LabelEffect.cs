/*
 * Three label effects, where None is 0 and is the default.
 */
using UnityEngine;
namespace PRIVARA.Common.UnityUISystem.Core
{
	public enum LabelEffect
	{
		None,
		Shadow,
		Outline
	}
}
