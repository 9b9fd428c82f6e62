/*
 * A rarity asset holding display data, prices, a weapon worth multiplier, enemy reward points and
 * a base relative drop chance. The chance can be scaled per MapLootNiveu.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Item Rarity")]
public class Rarity : ScriptableObject {
    [Serializable]
    public struct LootNiveuRelativeChanceAdjustment {
        public MapLootNiveu lootNiveu;
        public float relativeChanceAdjustment;
    }

    [SerializeField] int index;
    [SerializeField] int enemyRewardPoints;
    [SerializeField] Color rarityColor;
    [SerializeField] Sprite rarityIcon;
    [SerializeField] string rarityName;
    [SerializeField] float relativeChance;
    [SerializeField] LootNiveuRelativeChanceAdjustment[] lootNiveuAdjustments;
    [SerializeField] float basePrice;
    [SerializeField] float threatPrice;
    [SerializeField] float foodPrice;
    [SerializeField] float weaponWorthMultiplier = 1f;

    public float BasePrice => basePrice;
    public float ThreatPrice => threatPrice;
    public float FoodPrice => foodPrice;
    public string Name => rarityName;

    public int Index => index;
    public Color Color => rarityColor;
    public Sprite RarityIcon => rarityIcon;
    public float RelativeChance => relativeChance;

    /// <summary>
    /// Applies only the first adjustment whose lootNiveu matches, then stops. For example, chance
    /// 10 with adjustment 0.5 gives 15, and adjustment -1 gives 0. With no match the base chance is
    /// returned unchanged.
    /// </summary>
    public float LootNiveuModifiedChance(MapLootNiveu lootNiveu) {
        float modifiedChance = relativeChance;
        foreach (LootNiveuRelativeChanceAdjustment adjustment in lootNiveuAdjustments) {
            if (adjustment.lootNiveu != lootNiveu) { continue; }

            modifiedChance *= ( 1 + adjustment.relativeChanceAdjustment );
            break;
        }

        return modifiedChance;
    }

    public int EnemyRewardPoints => enemyRewardPoints;

    public float WeaponWorthMultiplier => weaponWorthMultiplier;
}
