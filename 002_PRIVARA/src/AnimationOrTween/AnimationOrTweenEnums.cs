namespace AnimationOrTween
{
	/// <summary>
	/// Condition to check if the tween should be disabled
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction: positive is forward, negative is reverse, zero is neither.
		/// </summary>
		DoNotDisable = 0,
		DisableAfterForward = 1,
		DisableAfterReverse = -1,
	}

	/// <summary>
	/// Direction to play the tweens in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are negatives of each other, so multiplying by -1 flips the
		/// direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do if the object happens to be disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// Simplified tween trigger functionality.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Implicit values from 0; appending new triggers keeps existing numbers stable.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
