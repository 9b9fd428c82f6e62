using UnityEngine;

/// <summary>
/// One picked-up utility item; equipping applies its boosts to the character at once.
/// </summary>
public class UtilityInstance : ICharacterPickup
{
    public UtilityInstance(UtilityItem utilityItemType)
    {
        UtilityItemType = utilityItemType;
    }

    public UtilityItem UtilityItemType { get; }

    public Sprite Icon => UtilityItemType.Icon;

    public void Equip(CharacterBehaviour character)
    {
        var stats = character.Character.Stats;
        var amount = UtilityItemType.BoostAmount;
        foreach (var stat in UtilityItemType.BoostedStats)
        {
            switch (stat)
            {
                case StatType.Health:
                    stats.Heal(amount);
                    break;
                case StatType.Strength:
                    stats.Strength += amount;
                    break;
                case StatType.Agility:
                    stats.Agility += amount;
                    break;
                case StatType.Luck:
                    // The getter adds five per level on top of the stored base value.
                    stats.Luck = stats.Luck - stats.Level * 5 + amount;
                    break;
            }
        }
    }
}
