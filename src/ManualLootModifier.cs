using RandomNumberGeneration;
using System.Linq;
using UnityEngine;

/// <summary>
///     Manually set the lootamount from here! This is will be read by the <see cref="ManualLootableHouseLoot" />
/// </summary>
public class ManualLootModifier : MonoBehaviour, ILootModifier
{
    [SerializeField] private LootAmountForLootLevel[] lootamounts;

    /// <summary>
    /// Returns the amount set up for the selected mission's loot level; with no matching entry the
    /// default struct gives 0.
    /// </summary>
    public int ModifyLoot()
    {
        var mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;
        return lootamounts.Where(t => t.mapLootNiveu == mission.MapSettings.lootNiveu).FirstOrDefault().Amount;
    }
}
