/*
 * Keeps a character's current health in step with medicine buffs: adding one raises current health
 * by its value, and removing one takes that value back off, clamped between 1 and max health so
 * losing the buff never kills the character.
 */
using UnityEngine;

public class MaxHealthBuffRefresher : MonoBehaviour
{
	BuffAccounting buffAccounting;
	CharacterBehaviour character;

	void Start()
	{
		character = GetComponentInChildren<CharacterBehaviour>();
		buffAccounting = character.BuffAccounting as BuffAccounting;
		buffAccounting.BuffAdded += OnBuffAdded;
		buffAccounting.BuffRemoved += OnBuffRemoved;
	}

	void OnBuffRemoved(int buff, float value)
	{
		if (character.Character.Stats.IsDead)
			return;

		if (buff == (int) BuffType.MEDICINE) {
			// At or above max health nothing is subtracted; health is only clamped back down to
			// the max.
			if (character.Character.Stats.CurrentHealth < character.Character.Stats.MaxHealth) {
				character.Character.Stats.SetCurrentHealth(Mathf.Clamp(
					character.Character.Stats.CurrentHealth - value, 1,
					character.Character.Stats.MaxHealth));
			}
			else {
				character.Character.Stats.SetCurrentHealth(Mathf.Clamp(
					character.Character.Stats.CurrentHealth, 1, character.Character.Stats.MaxHealth));
			}
		}
	}

	void OnBuffAdded(int buff, float value)
	{
		if (buff == (int) BuffType.MEDICINE) {
			character.Character.Stats.SetCurrentHealth(character.Character.Stats.CurrentHealth + value);
		}
	}

	void OnDestroy()
	{
		buffAccounting.BuffAdded -= OnBuffAdded;
		buffAccounting.BuffRemoved -= OnBuffRemoved;
	}
}
