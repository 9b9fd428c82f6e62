/// <summary>
/// A survivor and the weapon it carried before a temporary weapon replaced it.
/// </summary>
public class SurvivorToWeapon
{
    public CharacterBehaviour survivor;
    public InventoryWeapon weapon;
}
