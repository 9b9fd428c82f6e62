/*
 * Builds a mod that revives the wielding character once per wave after enough kills. Kills by the
 * character are counted through the KillObserver. When a health change leaves health at zero or
 * below and the count is high enough, the mod refills health to maximum, adds an Invincible buff
 * and spawns a prefab at the character. A wave start clears both the kill count and the revived
 * flag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


public class ReviveAfterKillsModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    [SerializeField] private GameObject prefabTospawn;

    public override string[] RequiredModParameters()
    {
        return new[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new ReviveAfterKillsMod(prefabTospawn, findAmountInput(input) );
    }

    private static int findAmountInput(WeaponModInput[] input)
    {
        return (int)input.First(i => i.name == amount).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }


};

public class ReviveAfterKillsMod : IWeaponMod
{
    private int requiredKillAmount;
    private GameObject prefabTospawn;
    private GameObject prefabInstance;

    private int currentKills;
    private KillObserver killObserver;
    /// <summary>
    /// Limits the revive to one use until the next wave start resets this flag.
    /// </summary>
    private bool revived = false;
    private CharacterBehaviour character;
    private RAGameManager gameManager;

    public ReviveAfterKillsMod(GameObject prefab, int value)
    {
        prefabTospawn = prefab;
        requiredKillAmount = value;
    }

    public void Apply(WeaponInstance weapon)
    {
        
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DestroyedDamagable += checkKillAmount;
        character = weapon.Character;
        weapon.Character.Character.Stats.HealthChanged += onHealthChanged;
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += ResetKills;
    }

    private void onHealthChanged(float arg1, float arg2)
    {
        // Needs strictly more kills than the required amount, so with 5 required the sixth kill
        // unlocks the revive.
        if (currentKills <= requiredKillAmount)
        {
            return;
        }
        if (character.Character.Stats.CurrentHealth > 0 || revived || character == null || character.Equals(null))
        {
            return;
        }
        // Restores full health, then applies the Invincible buff, which is keyed by this mod until
        // the next hit.
        character.Character.Stats.SetCurrentHealth(character.Character.Stats.MaxHealth);
        character.BuffAccounting.AddBuff(this, BuffType.Invincible, 1f);
        revived = true;
        Object.Instantiate(prefabTospawn, character.transform.position, Quaternion.identity);

        character.ReceivedDamage += RemoveBuff;
    }

    private void RemoveBuff(IDamagable damagable, Damage damage)
    {
        var character = damagable as CharacterBehaviour;
        character.BuffAccounting.RemoveBuff(this, BuffType.Invincible);
        character.ReceivedDamage -= RemoveBuff;
    }

    private void ResetKills(int obj)
    {
        currentKills = 0;
        revived = false;
    }

    private void checkKillAmount(IDamagable damagable, IDamageDealer dealer)
    {
        if (dealer != character || damagable == null)
        {
            return;
        }

        // Only completed destructions by this character raise the count.
        if (damagable.IsCompletelyDamaged)
        {
            currentKills++;
        }
    }

    /// <summary>
    /// Removes the three subscriptions made in Apply. A ReceivedDamage handler added by a revive
    /// stays until the character's next hit.
    /// </summary>
    public void Detach(WeaponInstance weapon)
    {
        gameManager.WaveStarted -= ResetKills;
        killObserver.DestroyedDamagable -= checkKillAmount;
        weapon.Character.Character.Stats.HealthChanged -= onHealthChanged;
        
    }
};
