/*
 * Adds an upgrade-cost buff worth −2 per level minus 2 to the scene's UpgradeCostModifierProvider.
 * The buff is applied at Start and re-applied on every level change, and OnDestroy removes it.
 */
using UnityEngine;

public class ReduceUpgradePrices : MonoBehaviour
{
    [SerializeField]
    private Inventory[] Inventories;
    [SerializeField]
    private AbstractObjectListFilter[] allitems;
    private CharacterBehaviour myChar;
    private UpgradeCostModifierProvider upgradeCostModifierProvider;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        upgradeCostModifierProvider = FindObjectOfType<UpgradeCostModifierProvider>();
        myChar.Character.Stats.OnLevelChanged += changeUpgradeCosts;
        changeUpgradeCosts(0);
    }

    private void changeUpgradeCosts(int level)
    {
        // The level argument is ignored and the level is read from stats instead; level 3 gives
        // −8.
        upgradeCostModifierProvider.BuffAccounting.AddBuff(this, BuffType.UpgradeCost, -(2 * (1 + myChar.Character.Stats.Level)));
    }

    public void OnDestroy()
    {
        upgradeCostModifierProvider.BuffAccounting.RemoveBuff(this, BuffType.UpgradeCost);
        if (!(myChar is null))
        {
            myChar.Character.Stats.OnLevelChanged -= changeUpgradeCosts;
        }
    }
}
