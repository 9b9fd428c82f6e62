/*
 * Builds a weapon mod that, when an enemy dies to the wielding character, refills a configured
 * energy pool to its maximum with a set probability. The factory reads the "chance" input and
 * pairs it with the serialized energy asset. The mod subscribes to the scene's KillObserver on
 * Apply and unsubscribes on Detach, so Apply must run first for the handler to be removed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


[CreateAssetMenu(menuName = "RA/WeaponMods/Effect/Energy Refill on Kill")]
public class EnergyDropOnKillModFactory : AbstractWeaponModFactory
{
    [SerializeField] private EnergyType energyToRefill;
    
    private const string chance = "chance";

    public override string[] RequiredModParameters()
    {
        return new[] { chance };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        // First throws if no input is named "chance", and the value is passed on without clamping.
        return new EnergyRefillOnKillMod(input.First(i => i.name == chance).value, energyToRefill);
    }
    
    

    

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }
};

public class EnergyRefillOnKillMod : IWeaponMod
{
    private readonly float dropCHance;
    private KillObserver killObserver;
    private WeaponInstance myWeapon;
    private readonly EnergyType energy;

    public EnergyRefillOnKillMod(float chance, EnergyType energy)
    {
        this.dropCHance = chance;
        this.energy = energy;
    }

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        if (killObserver != null)
        {
            killObserver.DestroyedDamagable += DamagableDestroyed;
        }
    }

    public void Detach(WeaponInstance instance)
    {
        if (killObserver != null)
        {
            killObserver.DestroyedDamagable -= DamagableDestroyed;
        }
    }

    private void DamagableDestroyed(IDamagable damagable, IDamageDealer damageDealer)
    {
        // Random.value lies in [0,1], so a chance of 0.25 passes about one kill in four, and a
        // chance of 1 or more always passes.
        if (Random.value > dropCHance)
        {
            return;
        }

        if (damageDealer == null)
        {
            return;
        }
        
        if (!(damagable is IEnemy) || myWeapon.Character != damageDealer)
        {
            return;
        }

        // Refills only while this weapon is the one in the character's weapon slot.
        if (myWeapon.Character.Character.Stats.WeaponItemSlot != myWeapon)
        {
            return;
        }
        
        if (damagable as StupidEnemy == null)
        {
            return;
        }
        
        // Sets the tokens straight to the maximum rather than adding, so a kill never pushes them
        // past MaxAmount.
        energy.AvailableTokens= energy.MaxAmount;
    }
};
