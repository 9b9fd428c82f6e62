/*
 * Asset describing a base room: its id, which doubles as its GUID, plus prefab, icon, tier, cost
 * and localized name and description. Setting IsEquipped always raises EquipStatusChanged, even
 * when the value is unchanged.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Base Door Definition")]
public class RoomDefinition : ScriptableObject, IEquipable, IEncyclopediaEntry, IScriptableObjectGUID, IEquipUpgradable
{
    [SerializeField] private string id;
    [SerializeField] private GameObject prefab;
    [SerializeField] private Sprite _icon;
    [SerializeField] private string _name = "rooms/";
    [SerializeField] private string description = "rooms/";
    [SerializeField] private int tier;
    [SerializeField] private CostDefinition cost;
    public string Id => id;
    public Sprite Icon { get => _icon; set => _icon = value; }
    /// <summary>
    /// Names and descriptions are stored as localization keys and resolved through Loca.Get on
    /// every read.
    /// </summary>
    public string Name { get => Loca.Get(_name); }
    public string Description { get => Loca.Get(description); }
    
    public event Action<IEquipable> EquipStatusChanged;

    private bool _isEquipped = false;
    public bool IsEquipped { get => _isEquipped; set
    {
        _isEquipped = value; 
        EquipStatusChanged?.Invoke(this);
    } }
    
    public string GUID => Id;

    // We do not need this, so it is implemented as such.
    public IEquipable Upgrade => null;
    public bool IsUpgraded { get; set; }
    public int UpgradeCost => 0;
    /// <summary>
    /// Ignores the given value; GUID always comes from Id.
    /// </summary>
    public void __SetGUID(string guid)
    { }

    public GameObject Prefab => prefab;

    public int Tier => tier;
    public CostDefinition Cost
    {
        get => cost;
        set => cost = value;
    }
}
