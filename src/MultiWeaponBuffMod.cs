/*
 * Builds a mod that adds several buffs to the weapon itself, one for each configured weapon buff
 * type. Inputs are paired with types by position, as in the character version. The mod adds each
 * buff on Apply and removes each on Detach, keyed by the mod instance so that only its own entries
 * are removed.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class MultiWeaponBuffMod : AbstractWeaponModFactory
{
    private const string amount = "amount";

    [SerializeField] private int numberOfBuffs;
    [SerializeField] private List<WeaponBuffs> buffTypes;

    public override string[] RequiredModParameters()
    {
        return new string[numberOfBuffs];
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        var definitions = new List<WeaponBuffDefinition>();
        var values = findAmountInput(input);

        // The loop runs over buffTypes, so extra inputs are ignored and too few inputs leave
        // values[i] out of range.
        for (var i = 0; i < buffTypes.Count; i++)
        {
            definitions.Add(new WeaponBuffDefinition() { amount = values[i], type = buffTypes[i] });
        }

        return new MultiBuffMod(definitions);
    }

    private static float[] findAmountInput(WeaponModInput[] input)
    {
        return input.Select(t => t.value).ToArray();
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }
};

public class MultiBuffMod : IWeaponMod
{
    private List<WeaponBuffDefinition> buffdefinitions;

    public MultiBuffMod(List<WeaponBuffDefinition> buffs)
    {
        buffdefinitions = buffs;
    }

    public void Apply(WeaponInstance weapon)
    {
        foreach (var b in buffdefinitions)
        {
            weapon.BuffAccounting.AddBuff(this, (int)b.type, b.amount);
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        foreach (var b in buffdefinitions)
        {
            weapon.BuffAccounting.RemoveBuff(this, (int)b.type);
        }
    }
};
