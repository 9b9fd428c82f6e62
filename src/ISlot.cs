/*
 * Slot holding one class-type IEquipable, with unlock, equip and unequip calls plus events for
 * equip and unlock changes.
 */
using System;

public interface ISlot<TContentType> where TContentType : class, IEquipable
{
	TContentType EquippedContent { get; }

	bool IsUnlocked { get; set; }

	event Action<ISlot<TContentType>, TContentType> SlotEquipChanged;
	
	event Action<ISlot<TContentType>, bool> SlotUnlockStatusChanged;

	void Unlock();

	void Equip(TContentType item);

	void Unequip();
}
