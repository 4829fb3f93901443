/*
 * PlayMaker action that restarts a UISpriteAnimation from its first frame and finishes at once.
 */
using HutongGames.PlayMaker;

[ActionCategory("PRIVARA - UI")]
[Tooltip("Resets the sprite animation to play from the first frame.")]
public class ResetSpriteAnimationAction : FsmStateAction
{
	[RequiredField]
	public UISpriteAnimation uiSpriteAnimation;

	public override string ErrorCheck()
	{
		if(uiSpriteAnimation == null)
		{
			return "ResetSpriteAnimationAction needs a uiSpriteAnimation component";
		}
		// An empty string reports no error.
		return string.Empty;
	}

	public override void OnEnter()
	{
		if(uiSpriteAnimation != null)
		{
			uiSpriteAnimation.Reset();
		}
		// Finish is reached even with no component, so the state is not left waiting.
		Finish();
	}
}
