/*
 * Exposes the current prestige level and an int change event.
 */
using System;

public interface IPrestigeLevel
{
	int CurrentPrestigeLevel { get; }

	event Action<int> PrestigeLevelChanged;
}
