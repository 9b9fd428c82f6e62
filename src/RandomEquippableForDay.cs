using System.Linq;
using UnityEngine;

/// <summary>
/// Base of items that stand in for a different random equipable each day: the pick depends only
/// on the run seed and the day, so it stays the same for the whole day and after loading.
/// </summary>
public abstract class RandomEquippableForDay : MonoBehaviour
{
    [Header("Random Equipable")]
    [SerializeField]
    protected Inventory playerInventory;

    [SerializeField]
    private AbstractScriptableObjectList possibleEquipables;

    /// <summary>
    /// The item that does the copying; it and its upgrade are never picked.
    /// </summary>
    protected abstract IEquipable restrictedItem { get; }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Null when nothing but the restricted item is available.
    /// </summary>
    protected IEquipable GetItemForCurrentWave()
    {
        IEquipable restricted = restrictedItem;
        IEquipable restrictedUpgrade = (restricted as IEquipUpgradable)?.Upgrade;
        IEquipable[] candidates = possibleEquipables.Objects<IEquipable>()
            .Where(e => e != null && e != restricted && e != restrictedUpgrade)
            .ToArray();
        if (candidates.Length == 0)
        {
            return null;
        }

        int day = RunStateFactory.Instance.CurrentDay;
        var random = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + day);
        return candidates[random.Next(0, candidates.Length)];
    }
}
