using System;

/// <summary>
/// One rolled value of a weapon mod, named after the factory parameter it was rolled for.
/// </summary>
[Serializable]
public class WeaponModInput
{
    public string name;
    public float value;
}
