using System;

/// <summary>
/// A weapon buff kind paired with a flat amount.
/// </summary>
[Serializable]
public struct WeaponBuffDefinition
{
    public WeaponBuffs type;

    public float amount;
}
