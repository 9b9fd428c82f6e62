/*
 * Builds a mod that spawns a configured prefab each time the wielding character reaches a set
 * number of kills, placed either at the character's position or at the prefab's own stored pose.
 * The factory truncates the "amount" input to an int and passes the prefab and the position flag
 * through. Kills are counted through the KillObserver, and the count clears on each wave start.
 * Detach unsubscribes from both and destroys the last spawned instance.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


public class InstantiateAfterKillsModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    [SerializeField] private GameObject prefabTospawn;
    [SerializeField] private bool useCharacterPos;

    public override string[] RequiredModParameters()
    {
        return new[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new InstantiateAfterKillsMod(prefabTospawn, findAmountInput(input),useCharacterPos);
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

public class InstantiateAfterKillsMod : IWeaponMod
{
    private int requiredKillAmount;
    private GameObject prefabTospawn;
    /// <summary>
    /// Holds only the most recent spawn, because each new spawn overwrites it, so Detach destroys
    /// just that one.
    /// </summary>
    private GameObject prefabInstance;

    private int currentKills;
    private KillObserver killObserver;
    private CharacterBehaviour character;
    private bool useCharacterPos;
    private RAGameManager gameManager;

    public InstantiateAfterKillsMod(GameObject prefab, int value, bool useCharacterPos)
    {
        prefabTospawn = prefab;
        requiredKillAmount = value;
        this.useCharacterPos = useCharacterPos;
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

        // Only completed destructions raise the count, but every event from this character still
        // reaches the threshold check below.
        if (damagable.IsCompletelyDamaged)
        {
            currentKills++;
        }

        if (currentKills >= requiredKillAmount)
        {
            if (useCharacterPos)
            {
                prefabInstance = Object.Instantiate(prefabTospawn, character.Position, Quaternion.identity);
            }
            else
            {
                // Without a position, Instantiate uses the prefab's own transform values.
                prefabInstance = Object.Instantiate(prefabTospawn);
            }
            
            currentKills = 0;
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        gameManager.WaveStarted -= ResetKills;
        if (prefabInstance != null)
        {
            Object.Destroy(prefabInstance);
        }
        killObserver.DestroyedDamagable -= checkKillAmount;
    }
};
