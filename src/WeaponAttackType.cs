/// <summary>
/// How a weapon attacks.
/// </summary>
public enum WeaponAttackType
{
    Ranged,
    Melee
}
