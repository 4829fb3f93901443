using UnityEngine;

/// <summary>
/// Extends the regular drag function to allow the NGUI widget to go over 
/// all other widgets on the screen and to update the values for the panel 
/// and its sprite children (our puzzle pieces are not natively NGUI supported).
/// </summary>
public class UIDragPuzzleObject : UIDragObject
{	
	/// <summary>
	/// Changes the depth of the widget so as to go in front of all the other widgets.
	/// </summary>
	protected override void OnPress(bool pressed)
	{
		// Base drag handling runs first; the depth change applies only on press of an active,
		// enabled piece with a drag target.
		base.OnPress(pressed);

		if (base.enabled && NGUITools.GetActive(base.gameObject) && target != null && pressed)
		{
			var selected = base.gameObject.GetComponent<UISprite>();
			// Requires a PuzzleGame in the scene, otherwise Instance throws.
			PuzzleGame.Instance.SetMax(selected);
		}
	}	
}
