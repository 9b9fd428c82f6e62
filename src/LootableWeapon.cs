/*
 * Holds a lootable weapon. Each run of onEnable rolls its type and level, shows the type's icon
 * and rarity highlight, and looting adds a new inventory weapon. Candidates come from the
 * configured lists, or from the fallback list when those are empty and the whitelist allows it;
 * otherwise the object returns to its pool. The type is picked by a weighted roll over rarity
 * chances adjusted for the mission's loot level, and ForceType can overwrite the result.
 */
using System;
using System.Linq;
using UnityEngine;
using MapObjectCreation;


public class LootableWeapon : AbstractCurrencyLoot, ISurvivorLootBlock
{
    [SerializeField] private AbstractScriptableObjectList[] weaponTypeLists;
    [SerializeField] private AbstractScriptableObjectList fallbackList;
    [SerializeField] private WhiteListFilter weaponWhiteList;
    [SerializeField] private Inventory targetInventory;
    [SerializeField] private SpriteRenderer[] weaponRenderer;
    [SerializeField] private bool allowCharacterLoot;
    private int containedWeaponLevel;
    public WeaponTypeSpecification ContainedWeaponType { get; private set; }

    private SpecialLootHighlight specialLoot;

    private bool startAnimation;
    private float startTime;

    protected override void onEnable()
    {
        // The highlight component is looked up once and kept for later calls.
        if (specialLoot == null)
        {
            specialLoot = GetComponent<SpecialLootHighlight>();
        }

        WeaponTypeSpecification[] selectableWeapons = weaponTypeLists.SelectMany(w => w.Objects<WeaponTypeSpecification>()).ToArray();
        if (selectableWeapons.Length == 0)
        {
            if (weaponWhiteList.allowFallbacks)
            {
                selectableWeapons = fallbackList.Objects<WeaponTypeSpecification>();
            }
            else
            {
                // This path returns before any roll, so ContainedWeaponType keeps whatever value
                // it had before.
                GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(transform);
                return;
            }
        }
        
        RAGameManager rAGameManager = RAGameManager.FindInstance();
        IMapMission mission = rAGameManager.MissionManager.SelectedMission as IMapMission;
        // Without a map mission, the NORMAL loot level is used.
        var lootNiveu = mission == null ? MapLootNiveu.NORMAL : mission.MapSettings.lootNiveu;
        int level = rAGameManager.WaveInfo.WaveNumber;

        // Sorting by weight, lowest first, fixes the order in which the cumulative walk below
        // visits the types.
        selectableWeapons = selectableWeapons
            .OrderBy(w => w.Rarity == null ? 1 : w.Rarity.LootNiveuModifiedChance(lootNiveu)).ToArray();
        
        // A type without a rarity weighs 1, and the sum scales the roll into the total weight
        // range.
        float weightSum = 0;
        foreach (var weapon in selectableWeapons)
        {
            if (weapon.Rarity == null)
            {
                weightSum++;
            }
            else
            {
                weightSum += weapon.Rarity.LootNiveuModifiedChance(lootNiveu);
            }
        }


        // The first list is expected to be a WeaponRarityFilter, because its rarity selects the
        // random generator.
        RandomNumberGeneration.Random random = RunStateFactory.Instance.RandomWeaponGenerator.GetRandomForRarity((weaponTypeLists[0] as WeaponRarityFilter).RarityToSearch);
        float  rollChance = (float)random.NextDouble();
        // The level is the wave number plus random.Next(-5, loot level as int), clamped at 0; wave
        // 3 with a draw of -5 gives -2, stored as 0.
        containedWeaponLevel = level + random.Next(-5, (int)lootNiveu);
        containedWeaponLevel = containedWeaponLevel < 0 ? 0 : containedWeaponLevel;
        
        // With weights 0.2, 0.3 and 1 (sum 1.5) and rollChance 0.4, rollValue is 0.6. It is not
        // below 0.2 and drops to 0.4, is not below 0.3 and drops to 0.1, then picks the third
        // type. Last() covers the case where no type matches.
        float rollValue = rollChance * weightSum;
        WeaponTypeSpecification result = selectableWeapons.Last();
        foreach (WeaponTypeSpecification weapon in selectableWeapons)
        {
            Rarity rarity = weapon.Rarity;
            float chance = rarity == null ? 1 : rarity.LootNiveuModifiedChance(lootNiveu);
            if (rollValue < chance)
            {
                result = weapon;
                break;
            }

            rollValue -= chance;   
        }

        ContainedWeaponType = result;
        updateRepresentation();
    }

    public void ForceType(WeaponTypeSpecification type)
    {
        ContainedWeaponType = type;
        updateRepresentation();
    }

    private void updateRepresentation()
    {
        foreach (var t in weaponRenderer)
        {
            t.sprite = ContainedWeaponType.WeaponInformation.WeaponIcon;
        }

        if (specialLoot != null && ContainedWeaponType.Rarity != null)
        {
            // Only a contained type with a rarity gets a highlight.
            specialLoot.ShowSpecialLootHightlight(ContainedWeaponType.Rarity.Color);
        }
    }

    protected override void lootImpl()
    {
        // The level comes from the last roll, and ForceType leaves it unchanged.
        InventoryWeapon weapon = new InventoryWeapon(ContainedWeaponType, containedWeaponLevel, 0);
        targetInventory.AddToInventory(weapon, false);
        lootAnimation(true, null);
    }

    /// <summary>
    /// Survivors may loot this only when allowCharacterLoot is set.
    /// </summary>
    public bool IsBlockedForSurvivors => !allowCharacterLoot;
}
