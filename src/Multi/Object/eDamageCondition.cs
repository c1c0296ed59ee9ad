/*
 * Flag set of damage states where each member is its own bit, so they combine with OR.
 */
using System;

namespace Multi.Object
{
	[Flags]
	public enum eDamageCondition
	{
		None = 0,
		Critical = 1,
		Dead = 2,
		Deaded = 4,
		Slow = 8,
		Burn = 16,
		Frozen = 32,
		Stun = 64,
		Blow = 128,
		Invincibe = 256,
		Block = 512
	}
}
