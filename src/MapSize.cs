/*
 * Five map sizes numbered 1 to 5; the default 0 is unnamed.
 */
using System;

[Serializable]
public enum MapSize
{
	SMALLEST = 1,
	SMALL,
	NORMAL,
	BIG,
	BIGGEST
}
