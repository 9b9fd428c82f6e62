/*
 * Builds a mod that heals the wielding character by a fixed amount each time the weapon raises its
 * reload event. The factory reads the "amount" input. The mod caches the character on Apply and
 * removes its handler on Detach.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


public class HealOnReloadFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";


    public override string[] RequiredModParameters()
    {
        return new[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new HealOnReload(findAmountInput(input));
    }

    private static float findAmountInput(WeaponModInput[] input)
    {
        return input.First(i => i.name == amount).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        // Stacking is allowed only when the factory is not marked as an effect mod.
        if (IsEffectMod) return false;
        return true;
    }


};

public class HealOnReload : IWeaponMod
{
    

    private readonly float amount;
    private CharacterBehaviour character;

    public HealOnReload(float value)
    {
        amount = value;
    }

    public void Apply(WeaponInstance weapon)
    {
        character = weapon.Character;
        weapon.IsReloading += onReload;
    }

    private void onReload()
    {
        character.Character.Stats.Heal(amount);
    }

    public void Detach(WeaponInstance weapon)
    {
        weapon.IsReloading -= onReload;
    }
};
