/*
 * Daily modifier that narrows which weapon types can appear. InstantModifyDaily picks one spec
 * with a generator seeded from GeneratedModSeed, so the same seed picks the same spec, and Name
 * and Description come from that spec. ActivateModifier turns the spec into a whitelist of weapon
 * type specifications. It then switches the whitelist filter on and the listed rarity filters off,
 * and can also override the starting weapons.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Daily;
using RogueArchitect.Save;
using MapObjectCreation;

public class WeaponTypeMod : AbstractDailyGameModifier, IDailyGenerationModifier
{
    private WeaponTypeModSpec chosenModSpec;

    [SerializeField]
    private AbstractScriptableObjectList weaponTypeList;

    [SerializeField]
    private WeaponTypeModSpec[] modSpecs;

    [SerializeField]
    private WhiteListFilter whiteListFilter;

    [SerializeField]
    private bool alsoUseForStartWeapons = true;
    [SerializeField]
    private Rarity startingRarity;

    [SerializeField]
    private WeaponRarityFilter[] rarityFilterToIgnore;

    /// <summary>
    /// Reads chosenModSpec, so it is only meaningful after InstantModifyDaily has run.
    /// </summary>
    public override string Name => Loca.Get(chosenModSpec.nameOverride);

    public override string Description => Loca.Get(chosenModSpec.descriptionOverride);

    [Serializable]
    public struct WeaponTypeModSpec
    {
        public WeaponInformation[] availableWeapons;

        public Rarity orRarity;

        public WeaponInformation[] blacklistForRarity;

        public string nameOverride;

        public string descriptionOverride;
    }

    public override void ActivateModifier()
    {
        ScriptableObject[] allowedWeapons = null;
        // Without a rarity, the allowed set is the types whose WeaponInformation is listed in
        // availableWeapons. With a rarity, it is every type of that rarity except those in
        // blacklistForRarity.
        if (chosenModSpec.orRarity == null)
        {
            allowedWeapons = (from c in weaponTypeList.Objects<WeaponTypeSpecification>()
                     where chosenModSpec.availableWeapons.Contains(c.WeaponInformation)
                     select c).ToArray();
        }
        else
        {
            allowedWeapons = (from c in (from w in weaponTypeList.Objects<WeaponTypeSpecification>()
                                where w.Rarity == chosenModSpec.orRarity
                                select w).Where((WeaponTypeSpecification w) => !chosenModSpec.blacklistForRarity.Contains(w.WeaponInformation))
                     select c).ToArray();
        }

        whiteListFilter.active = true;
        whiteListFilter.whitelist = allowedWeapons;
        foreach (WeaponRarityFilter filter in rarityFilterToIgnore)
        {
            filter.IgnoreFilter = true;
        }

        if (alsoUseForStartWeapons)
        {
            // Of the allowed types, only those of startingRarity become starting weapons. If none
            // match, the override is an empty array.
            WeaponTypeSpecification[] ofType = allowedWeapons.OfType<WeaponTypeSpecification>().ToArray().Where(w => w.Rarity == startingRarity).ToArray();
            InitialSurvivorSpawner inst = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<InitialSurvivorSpawner>();
            inst.OverrideStartingWeapons = ofType;
        }
    }

    public override void DisableModifier()
    {
        // Only the whitelist is switched off here. IgnoreFilter on the rarity filters and the
        // starting-weapon override keep their values.
        whiteListFilter.active = false;
    }

    public void InstantModifyDaily(DailyModeInformation d)
    {
        RandomNumberGeneration.Random random = new RandomNumberGeneration.Random(GeneratedModSeed);

        chosenModSpec = modSpecs[random.Next(0, modSpecs.Length)];
    }
}
