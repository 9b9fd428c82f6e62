/*
 * Serializable objective scope: a ScopeType (Days or Seconds) with a duration.
 */
using System;

[Serializable]
public struct GameObjectiveScope
{
	public ScopeType scopeType;

	public float duration;
}
