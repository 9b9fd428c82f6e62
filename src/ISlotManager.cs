/*
 * Manages slots whose type needs a parameterless constructor; it reports counts, the next cost and
 * next locked slot, and supports unlocking and clearing.
 */
using System;

public interface ISlotManager<TSlotType, TContentType> where TSlotType : ISlot<TContentType>, new() where TContentType : class, IEquipable
{
	TSlotType[] Slots { get; }

	int NextSlotCost { get; }

	int NumSlots { get; }

	int UnlockedSlotCount { get; }

	TSlotType NextLockedSlot { get; }

	event Action<TSlotType> OnSlotUnlocked;

	void Clear();

	void UnlockNextSlot();
}
