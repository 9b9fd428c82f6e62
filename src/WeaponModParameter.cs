using System;

/// <summary>
/// A named parameter of a weapon mod factory and the range its value is rolled from.
/// </summary>
[Serializable]
public class WeaponModParameter
{
    public string name;
    public float minValue;
    public float maxValue;
}
