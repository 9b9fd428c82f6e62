/*
 * Adds or removes a maximum-health buff on a character while adjusting current health to match. On
 * activation the health missing below the maximum is preserved. For example, max 100, health 80
 * and amount 20 give max 120 and health 100.
 */
using UnityEngine;

public class LeaderMaxHPModifier : AbstractCharacterBoostEffect {
    [SerializeField] int amount;
    [SerializeField] string description;

    public override string Description => string.Format(Loca.Get(description), amount);

    public override void ActivateBoostForCharacter(CharacterBehaviour character) {
        IBuffAccounting buffAccounting = character.BuffAccounting;
        CharacterStats stats = character.Character.Stats;

        int oldMax = stats.MaxHealth;
        float oldMissing = oldMax - stats.CurrentHealth;
        
        buffAccounting.AddBuff(this, Buff.MaximumHealth, amount);

        int newMax = stats.MaxHealth;
        // When the maximum drops, missing is taken against the health read after the buff. newMax
        // minus that missing equals that health, so current health is left as it is.
        oldMissing = newMax < oldMax ? newMax - stats.CurrentHealth : oldMissing;

        float newHealth = newMax - oldMissing;
        stats.SetCurrentHealth(newHealth);
    }

    public override void DisableBoostForCharacter(CharacterBehaviour character) {
        IBuffAccounting buffAccounting = character.BuffAccounting;
        CharacterStats stats = character.Character.Stats;

        int oldMax = stats.MaxHealth;
        float oldMissing = oldMax - stats.CurrentHealth;

        buffAccounting.RemoveBuff(this, Buff.MaximumHealth);

        int newMax = stats.MaxHealth;

        // Missing health is kept: max 120 and health 100 become max 100 and health 80.
        stats.SetCurrentHealth(newMax - oldMissing);
    }
}
