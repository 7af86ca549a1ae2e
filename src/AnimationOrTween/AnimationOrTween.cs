namespace AnimationOrTween
{
	/// <summary>
	/// Enum used to determine how the tween should animate a target.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signs of play direction; Toggle is zero and flips the current direction.
		/// </summary>
		Reverse		= -1,
		Toggle		= 0,
		Forward		= 1,
	}

	/// <summary>
	/// Enum used to determine when something gets activated.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Listed order fixes the numeric values, so insert new triggers only at the end.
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

	/// <summary>
	/// Enum used to determine what to do when a panel gets enabled (activated).
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
	}

	/// <summary>
	/// Enum used to determine what to do when a panel gets disabled (deactivated).
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Sign matches Direction: disable after playing reverse (-1) or forward (1), zero never
		/// disables.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
