using UnityEngine;

/// <summary>
/// A consumable utility item (such as a medikit) that boosts stats of the survivor who picks it up.
/// </summary>
[CreateAssetMenu(fileName = "UtilityItem", menuName = "Equipment/Utility", order = 2)]
public class UtilityItem : ScriptableObject
{
    [SerializeField] private Sprite icon;
    [SerializeField] private StatType[] boostedStats = { StatType.Health };
    [SerializeField] private int boostAmount = 10;

    public Sprite Icon => icon;

    public StatType[] BoostedStats => boostedStats;

    /// <summary>
    /// Health healed, or points added to each other boosted stat.
    /// </summary>
    public int BoostAmount => boostAmount;
}
