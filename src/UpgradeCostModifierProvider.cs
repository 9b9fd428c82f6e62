using UnityEngine;
using UnityEngine.Serialization;

public class UpgradeCostModifierProvider : MonoBehaviour
{
    // BuffAccounting holds a list of various buffs which are applied to the upgrade cost
    private BuffAccounting buffAccounting = new BuffAccounting();

    // Get the total cost modifier by summing all the applied buffs in buffAccounting
    public float CostModifier => buffAccounting.ReadBuffSum((int) BuffType.UpgradeCostAddition);

    public float ModifiedUpgradeCost(int baseUpgradePrice)
    {
        // Negative modifiers can lower the cost but never below zero.
        return Mathf.Clamp(baseUpgradePrice + CostModifier, 0, float.MaxValue);
    }

    public BuffAccounting BuffAccounting { get => buffAccounting; set => buffAccounting = value; }
}
