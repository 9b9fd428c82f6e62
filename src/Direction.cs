/*
 * Serializable four-way direction: Up, Down, Left and Right, numbered 0 to 3.
 */
using System;

[Serializable]
public enum Direction
{
	Up,
	Down,
	Left,
	Right
}
