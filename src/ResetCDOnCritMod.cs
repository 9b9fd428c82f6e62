/*
 * Builds a mod that, on every critical hit dealt by the wielding character, adds each configured
 * energy type's maximum amount of tokens. The mod is built from the serialized energy list alone.
 * Apply subscribes to the KillObserver's damage event if one is found, and Detach unsubscribes
 * under the same check.
 */
using UnityEngine;
using UnityEngine.Rendering;


public class ResetCDOnCritModFactory : AbstractWeaponModFactory
{
    [SerializeField] private EnergyType[] energyToRefill;
    private const string amount = "amount";
    public override string[] RequiredModParameters()
    {
        return new[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new ResetCDOnCritMod(energyToRefill);
    }

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }


};

public class ResetCDOnCritMod : IWeaponMod
{
    

    private readonly float amount;
    private KillObserver killObserver;
    private WeaponInstance myWeapon;
    private EnergyType[] energyToRefill;

    public ResetCDOnCritMod(EnergyType[] energyTypes)
    {
        this.energyToRefill = energyTypes;
    }

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        if (killObserver != null)
        {
            killObserver.DamagedDamagable += DamagableDamaged;
        }
    }

    private void DamagableDamaged(IDamagable damagable,  Damage damage)
    {
        if (damage.dealer == myWeapon.Character && damagable != null)
        {
            if (damage.isCrit)
            {
                foreach (var energyType in energyToRefill)
                {
                    // Adds MaxAmount tokens rather than setting the total, so any cap on the total
                    // is left to AddTokens.
                    energyType.AddTokens(energyType.MaxAmount);
                }
            }
        }
    }

    public void Detach(WeaponInstance instance)
    {
        if (killObserver != null)
        {
            killObserver.DamagedDamagable -= DamagableDamaged;
            
        }
    }
};
