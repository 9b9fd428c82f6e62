/*
 * Designer-authored armour definition stored as an asset, holding the fixed stats that
 * ArmorInstance reads when equipped and blocking damage.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Armor", menuName = "Equipment/Armor", order = 1)]
public class ArmorItem : ScriptableObject {
    [SerializeField]
    private string  armorName;
    [SerializeField]
    private int     armorValue;
    [SerializeField]
    private int     blockAmount;
    [SerializeField]
    private float   speedReduction;
    [SerializeField]
    private Sprite  icon;
    [SerializeField]
    private int   itemRank;
    /// <summary>
    /// The inspector limits this value to 1 through 100.
    /// </summary>
    [Range(1, 100)]
    public  int   dropChance;

    public int ArmorValue => armorValue;

    public float SpeedReduction => speedReduction;

    public string ArmorName => armorName;

    public int BlockAmount => blockAmount;

    public Sprite Icon => icon;

    /// <summary>
    /// Unlike the other stats, the rank can also be changed at runtime through this setter.
    /// </summary>
    public int ItemRank {
        get => itemRank;
        set => itemRank = value;
    }
}
