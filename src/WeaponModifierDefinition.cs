using System;

/// <summary>
/// An entry of a weapon type's mod pool: the factory that rolls and creates the mod.
/// </summary>
[Serializable]
public class WeaponModifierDefinition
{
    public AbstractWeaponModFactory modFactory;
}
