using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// the plain type of weapon, modifiers will be applied onto this
/// </summary>
[CreateAssetMenu(fileName = "Weapon", menuName = "Equipment/Weapon Type Specification", order = 1)]
public class WeaponTypeSpecification : ScriptableObject, IScriptableObjectGUID, IEncyclopediaEntry
{
    /// <summary>
    /// A list of ScriptableObjects with WeaponModifications that are also valid and can get applied to these weapon Type
    /// </summary>

    [SerializeField] protected WeaponModifierDefinition[] availableEffectModifiers;

    [FormerlySerializedAs("availableModifiers")] [SerializeField]
    protected WeaponModifierDefinition[] availableStatModifiers;

    [SerializeField, HideInInspector] protected string guid;

    /// <summary>
    /// How many modifications any weapon of these type can have
    /// </summary>
    [SerializeField]
    protected int numOfModifiers;

    /// <summary>
    /// Modifiers that have to be applied at any time a weapon of these Type gets instantiated
    /// </summary>
    [SerializeField]
    protected WeaponModifierDefinition[] forcedModifiers;

    [SerializeField] protected int statWeight = 3;
    
    [SerializeField]
    protected Rarity rarity;

    [SerializeField]
    protected WeaponInformation weaponType;

    public WeaponModifierDefinition[] ForcedModifiers => forcedModifiers;

    public WeaponInformation WeaponInformation => weaponType;

    /// <summary>
    /// Rarer types rank higher: a rank of 10 with relative chance 0.5 gives 20.
    /// </summary>
    public int WeaponRank => (int)(WeaponInformation.WeaponRank * 1f / rarity.RelativeChance);

    public int NumOfModifiers => numOfModifiers;

    /// <summary>
    /// Each pass doubles the list, so it holds 2^statWeight copies of every stat modifier; the
    /// default 3 gives 8 copies. A weight of 0 empties it.
    /// </summary>
    public WeaponModifierDefinition[] WeightedStatModifierList
        => availableStatModifiers.ToList().Also(list =>
        {
            if (statWeight == 0)
                list.Clear();
            else
                for (int i = 0; i < statWeight; i++)
                    list.AddRange(list);
        }).ToArray();

    /// <summary>
    /// Union removes duplicates, so the stat weighting is lost in this list.
    /// </summary>
    public WeaponModifierDefinition[] AllAvailableModifiers
        => WeightedStatModifierList.Union(availableEffectModifiers).ToArray();

    public Rarity Rarity => rarity;

    public string GUID => guid;

    /// <summary>
    /// Sets the GUID used for save and load lookups; changing it breaks existing saves.
    /// </summary>
    public void __SetGUID(string guid)
    {
        this.guid = guid;
    }

    public string Id => weaponType.Id;
    public Sprite Icon => weaponType.Icon;
    public string Name => weaponType.Name;
    public string Description => weaponType.Description;
}
