/*
 * Equipable item: icon, name, description, an equipped flag and its change event.
 */
using System;
using UnityEngine;

public interface IEquipable
{
	Sprite Icon { get; }

	string Name { get; }

	string Description { get; }

	bool IsEquipped { get; set; }

	event Action<IEquipable> EquipStatusChanged;
}
