/*
 * Builds a mod that raises the wielding character's maximum health by one after each run of a set
 * number of kills. The factory truncates the "amount" input to an int. The mod counts kills
 * through the KillObserver and clears the count whenever the game manager starts a wave. Apply
 * subscribes to both sources and Detach removes both, so Detach relies on Apply having set those
 * fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


public class IncreaseHealthAfterAmountOfKills : AbstractWeaponModFactory
{
    private const string amount = "amount";

   

    public override string[] RequiredModParameters()
    {
        return new[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new HealthAfterKillsMod(findAmountInput(input));
    }

    private static int findAmountInput(WeaponModInput[] input)
    {
        // The cast truncates toward zero, so 2.9 becomes 2.
        return (int)input.First(i => i.name == amount).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }


};

public class HealthAfterKillsMod : IWeaponMod
{
    private int requiredKillAmount;

    private int currentKills;
    private KillObserver killObserver;
    private CharacterBehaviour character;
    private RAGameManager gameManager;

    public HealthAfterKillsMod(int value)
    {
        requiredKillAmount = value;
    }

    public void Apply(WeaponInstance weapon)
    {
        
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DestroyedDamagable += checkKillAmount;
        character = weapon.Character;
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += ResetKills;
    }

    private void ResetKills(int wave)
    {
        currentKills = 0;
    }

    private void checkKillAmount(IDamagable damagable, IDamageDealer damageDealer)
    {
        if (damageDealer != character || damagable == null)
        {
            return;
        }

        if (damagable.IsCompletelyDamaged)
        {
            currentKills++;
        }

        // This check runs on every event from this character, so a required amount of 0 or less
        // grants health each time. With 3, the third kill grants 1 health and resets the count.
        if (currentKills >= requiredKillAmount)
        {
            character.Character.Stats.IncreaseMaxHealth(1);
            ResetKills(0);
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        gameManager.WaveStarted -= ResetKills;
        killObserver.DestroyedDamagable -= checkKillAmount;
    }
};
