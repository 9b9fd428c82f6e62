/*
 * Five threat levels numbered 1 to 5; the default 0 is unnamed.
 */
using System;

[Serializable]
public enum MapThreatLevel
{
	BABY = 1,
	EASY,
	NORMAL,
	HARD,
	INSANE
}
