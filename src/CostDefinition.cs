using UnityEngine;

/// <summary>
/// A price in parts, food and tools, shared by the assets that reference it.
/// </summary>
[CreateAssetMenu(menuName = "RA/Cost Definition")]
public class CostDefinition : ScriptableObject
{
    [SerializeField] private GameBalance.GameEconomyAmount cost;

    public GameBalance.GameEconomyAmount Cost => cost;
}
