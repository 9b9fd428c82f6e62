/*
 * Builds a mod that adds several buffs to the wielding character, one for each configured buff
 * type. The factory pairs input values with buff types by position. The mod adds each buff on
 * Apply and removes each on Detach, keyed by the mod instance.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;


public class MultiCharacterBuffModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    [SerializeField] private int numberOfBuffs;
    [SerializeField] private List<BuffType> buffTypes;

    public override string[] RequiredModParameters()
    {
        // The array has numberOfBuffs entries with no names set, so the inputs are matched by
        // order rather than by name.
        return new string[numberOfBuffs];
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        var definitions = new List<BuffDefinition>();
        var values = findAmountInput(input);

        // Pairs input i with buffTypes[i], so with inputs 5 and 10 the first type gets 5 and the
        // second gets 10. Fewer inputs than types leaves values[i] out of range.
        for (var i = 0; i < buffTypes.Count; i++)
        {
            definitions.Add(new BuffDefinition() { amount = values[i], type = buffTypes[i] });
        }

        return new MultiCharacterBuffMod(definitions);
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

public class MultiCharacterBuffMod : IWeaponMod
{
    private List<BuffDefinition> buffdefinitions;
    private CharacterBehaviour character;

    public MultiCharacterBuffMod(List<BuffDefinition> buffs)
    {
        buffdefinitions = buffs;
    }

    public void Apply(WeaponInstance weapon)
    {
        character = weapon.Character;
        foreach (var b in buffdefinitions)
        {
            character.BuffAccounting.AddBuff(this, (int)b.type, b.amount);
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        foreach (var b in buffdefinitions)
        {
            character.BuffAccounting.RemoveBuff(this, (int)b.type);
        }
    }
};
