/// <summary>
/// Dialog event triggers numbered from NONE 0 to collision-plus-button at 4, in declared order.
/// </summary>
internal enum e_DialogEvent
{
	NONE,
	OnTouched,
	OnCollision,
	OnCollisionAndTouched,
	OnCollisionAndButtonACliked
}
