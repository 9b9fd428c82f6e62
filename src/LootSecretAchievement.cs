/*
 * Unlocks when any SecretLootable in the scene is looted during a run. Gameplay start resets the
 * count, collects every secret present and subscribes to each, and Cleanup unsubscribes them.
 */
using UnityEngine;
public sealed class LootSecretAchievement : AbstractGameplayAchievement
{
    private SecretLootable[] secrets = null;
    private int lootedCount = 0;
    protected override void Gameplaystarted()
    {
        Cleanup();
        lootedCount = 0;
        secrets = FindObjectsOfType<SecretLootable>();
        foreach (SecretLootable secret in secrets)
        {
            secret.SecretLooted += OnSecretLooted;
        }
    }
    protected override void Cleanup()
    {
        if (secrets == null) { return; }
        foreach (SecretLootable secret in secrets)
        {
            if (secret != null)
            {
                secret.SecretLooted -= OnSecretLooted;
            }
        }
    }

    private void OnSecretLooted()
    {
        lootedCount += 1;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        // One loot is enough: the count only needs to reach 1, so secrets beyond the first add
        // nothing.
        if (lootedCount >= 1)
        {
            Unlocked = true;
        }
    }
}
