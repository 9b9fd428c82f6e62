/*
 * Exposes a badge level and an event tied to changes in it.
 */
using System;

public interface IBadgeLevel
{
	int BadgeLvl { get; }

	event Action BadgeLevelChanged;
}
