/*
 * Grants extra daily refreshes to energy refillers based on which funnel items are equipped. At
 * start and on every equip change of a funnel item, it undoes the previous grant and recomputes it
 * from scratch, so counts never build up across changes. currentlyAssigned remembers what each
 * refiller received, so the undo subtracts exactly that amount.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FunnelSystem : MonoBehaviour
{
    [SerializeField] private BaseItemDefinition[] funnelItems;
    [SerializeField] private EnergyRefiller[] refillers;

    private bool isEffectApplied;
    private readonly Dictionary<EnergyRefiller, int> currentlyAssigned = new Dictionary<EnergyRefiller, int>();

    private void Start()
    {
        foreach (var funnelItem in funnelItems)
        {
            funnelItem.EquipStatusChanged += OnEquipStatusChanged;
        }

        ApplyEffect();
    }

    private void OnDestroy()
    {
        foreach (var funnelItem in funnelItems)
        {
            if (funnelItem != null)
            {
                funnelItem.EquipStatusChanged -= OnEquipStatusChanged;
            }
        }
    }

    private void OnEquipStatusChanged(IEquipable item)
    {
        ApplyEffect();
    }

    private void RevertEffect()
    {
        // Nothing to undo before the first apply, or after an apply that found no equipped
        // funnels.
        if (!isEffectApplied)
        {
            return;
        }

        foreach (var assignedEnergy in currentlyAssigned)
        {
            assignedEnergy.Key.IncreaseDailyRefreshes(-1 * assignedEnergy.Value);
        }

        currentlyAssigned.Clear();

        isEffectApplied = false;
    }

    private void ApplyEffect()
    {
        RevertEffect();

        // Only items with an upgrade asset count. Upgraded ones sort first and take the lowest
        // refiller indices; for example, with one plain and one upgraded funnel equipped, refiller
        // 0 gets 2 and refiller 1 gets 1.
        var equippedActiveFunnels = funnelItems.Where(t => t.IsEquipped && t.Upgrade != null)
            .OrderByDescending(t => t.IsUpgraded).ToList();

        if (equippedActiveFunnels == null)
        {
            return;
        }

        if (equippedActiveFunnels.Count == 0)
        {
            return;
        }

        for (int i = 0; i < equippedActiveFunnels.Count; i++)
        {
            var currentEquipable = equippedActiveFunnels[i];
            // The i-th funnel goes to the i-th refiller, so there must be at least as many
            // refillers as equipped funnels, or the indexing fails.
            var currentRefiller = refillers[i];
            
            var refillBonus = currentEquipable.IsUpgraded ? 2 : 1;
            currentRefiller.IncreaseDailyRefreshes(
                refillBonus);
            currentlyAssigned.Add(currentRefiller, refillBonus);
        }

        isEffectApplied = true;
    }
}
