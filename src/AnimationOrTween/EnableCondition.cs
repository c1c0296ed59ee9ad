/*
 * Three default-numbered choices, 0 to 2, for how a disabled state is treated.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}
}
