/*
 * Equipped armour that subtracts a flat value from each hit while its block pool lasts and spends
 * that pool by the full incoming damage.
 */
using UnityEngine;

public class ArmorInstance : ICharacterPickup{
    public ArmorItem ArmorType {
        get;
        set;
    }

    public float RemainingBlockAmount { get; private set; }

    public Sprite Icon => ArmorType.Icon;
    
    /// <summary>
    /// Refills the block pool from the armour type, so equipping the same instance again restores
    /// it.
    /// </summary>
    public void Equip(CharacterBehaviour character) {
        RemainingBlockAmount = ArmorType.BlockAmount;
        character.Character.Stats.ArmorSlot = this;
    }

    public float ReduceDamage(float inputDamage) {
        float output = inputDamage;

        // A hit larger than the remaining pool passes through unchanged. With ArmorValue 3, a pool
        // of 10 and a hit of 4, the output is 1 and the pool drops to 6.
        if (RemainingBlockAmount >= inputDamage) {
            output = inputDamage - ArmorType.ArmorValue;
            if (output < 0) {
                output = 0;
            }

            RemainingBlockAmount -= Mathf.Clamp(inputDamage, 0, inputDamage);
        }
        
        return output;
    }
}
