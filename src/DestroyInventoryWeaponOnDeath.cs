/*
 * When damage leaves this character completely damaged, detaches every inventory weapon assigned
 * to it whose tier is above 0; tier 0 weapons stay.
 */
using System.Linq;
using UnityEngine;

public class DestroyInventoryWeaponOnDeath : MonoBehaviour
{
    [SerializeField] private Inventory weaponInventory;
    private CharacterBehaviour character;

    private void Start()
    {
        character = GetComponent<CharacterBehaviour>();

        character.ReceivedDamage += OnCharacterDamaged;
    }

    private void OnCharacterDamaged(IDamagable damagedCharacter, Damage damage)
    {
        if (!damagedCharacter.IsCompletelyDamaged) return;

        // ToArray fixes the selection before any weapon is detached.
        var characterWeapons = weaponInventory.EquipablesInInventory.OfType<InventoryWeapon>()
            .Where(w => w.CharacterAssignedTo == character).ToArray();

        foreach (var weapon in characterWeapons)
        {
            if (weapon.BuildInformation.Tier > 0)
            {
                weapon.Detach();
            }
        }
    }

    private void OnDestroy()
    {
        // The character is null if Start never ran, in which case there is nothing to unsubscribe.
        if (character != null)
        {
            character.ReceivedDamage -= OnCharacterDamaged;
        }
    }
}
