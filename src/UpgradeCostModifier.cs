/*
 * A run modifier that adds extraCost as an ImprovementCosts buff, keyed by itself, on the scene's
 * UpgradeCostModifierProvider when activated, and removes it when disabled.
 */
using UnityEngine;

public class UpgradeCostModifier : AbstractRunModifier
{
    [SerializeField] private int extraCost;
    [SerializeField] private Inventory itemInventory;
    [SerializeField] private AbstractObjectListFilter allitems;

    private UpgradeCostModifierProvider upgradeCostModifierProvider;

    public override void ActivateModifier()
    {
        GetReference();
        upgradeCostModifierProvider.BuffAccounting.AddBuff(this, (int)WeaponBuffs.ImprovementCosts, extraCost);
    }

    private void GetReference()
    {
        // FindObjectOfType searches the loaded scenes only while nothing is cached, so once a
        // provider is found, later calls reuse it.
        if (upgradeCostModifierProvider == null)
        {
            upgradeCostModifierProvider = FindObjectOfType<UpgradeCostModifierProvider>();
        }
    }

    public override void DisableModifier()
    {
        GetReference();
        upgradeCostModifierProvider.BuffAccounting.RemoveBuff(this, (int)WeaponBuffs.ImprovementCosts);
    }
}
