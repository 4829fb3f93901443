/*
 * Flags enum where Immediate is 0, so a bitwise test can never detect it.
 */
using System;
namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
	[Flags]
	public enum MusicChangeMode
	{
		Immediate = 0,
		OnBar = 1,
		OnIdealTransitionPoint = 2,
		ToRandomBar = 4,
		ToIdealTransitionPoint = 8
	}
}
