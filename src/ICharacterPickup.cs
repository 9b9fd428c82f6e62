/*
 * Pickup contract: an icon sprite and Equip onto a CharacterBehaviour.
 */
using UnityEngine;

public interface ICharacterPickup
{
	Sprite Icon { get; }

	void Equip(CharacterBehaviour character);
}
