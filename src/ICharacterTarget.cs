/*
 * Minimal target contract that exposes only a Vector3 Position.
 */
using UnityEngine;

public interface ICharacterTarget
{
	Vector3 Position { get; }
}
