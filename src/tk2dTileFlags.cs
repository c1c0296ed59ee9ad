/*
 * Flip and rotate flags take bits 24 to 26 and stay clear of the low 24 bits.
 */
using System;

[Flags]
public enum tk2dTileFlags
{
	None = 0,
	FlipX = 0x1000000,
	FlipY = 0x2000000,
	Rot90 = 0x4000000
}
