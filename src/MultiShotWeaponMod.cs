/*
 * Builds a mod that fires extra ranged attacks in pairs on either side of each attack the weapon
 * makes. The factory truncates the "amount" input to an int and adds the serialized maximum angle.
 * Apply hooks the attack executer's after-attack event when an executer exists, and Detach unhooks
 * it under the same check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


public class MultiShotWeaponModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    [SerializeField] private float maxAngle;

    public override string[] RequiredModParameters()
    {
        return new[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new MultiShotMod(findAmountInput(input), maxAngle);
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

public class MultiShotMod : IWeaponMod
{
    private readonly int amount;
    private WeaponInstance weaponInstance;
    private float maxAngle;

    public MultiShotMod(int amount, float maxAngle)
    {
        this.maxAngle = maxAngle;
        this.amount = amount;
    }

    public void Apply(WeaponInstance weapon)
    {
        weaponInstance = weapon;
        if (weapon.AttackExecuter != null)
        {
            weapon.AttackExecuter.AfterAttack += onAttack;
        }
    }

    private void onAttack(Damage damage)
    {
        // Integer division sets the pair count, so 5 gives two pairs and 1 gives none.
        for (int i = 1; i <= amount / 2; i++)
        {
            // The spread shrinks with each pair, so with maxAngle 30 the pairs sit at ±30 and ±15
            // degrees.
            var angle = maxAngle / i;
            var rot = Quaternion.AngleAxis(-angle, Vector3.forward);
            var dir = rot * damage.direction;
            // Each extra shot starts one direction-length away from the original origin, uses the
            // weapon's current damage and passes 100 and false to the executer.
            weaponInstance.AttackExecuter.ExecuteRangedAttack(weaponInstance, damage.origin + dir, weaponInstance.Damage,
                100, false);
            
            
            rot = Quaternion.AngleAxis(+angle, Vector3.forward);
            dir = rot * damage.direction;
            weaponInstance.AttackExecuter.ExecuteRangedAttack(weaponInstance, damage.origin + dir, weaponInstance.Damage,
                100, false);
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        if (weapon.AttackExecuter != null)
        {
            weapon.AttackExecuter.AfterAttack -= onAttack;
        }
    }
};
