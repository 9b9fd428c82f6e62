/*
 * Serializable set of seven emotes, Happy through Apple, numbered 0 to 6.
 */
using System;

[Serializable]
public enum Emote
{
	Happy,
	Sad,
	Angry,
	Shocked,
	Bored,
	Rip,
	Apple
}
