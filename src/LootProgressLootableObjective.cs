using UnityEngine;

/// <summary>
/// Objective counting the looted progress lootables that its definer picks among those in the
/// scene when it starts; the count is kept in objective memory under memoryKey.
/// </summary>
public class LootProgressLootableObjective : AbstractObjectiveDefinition
{
    [SerializeField] private string memoryKey = "progressLootable";
    [SerializeField] private AbstractProgressLootableDefiner definer;
    private ProgressLootable[] progressLootables;

    public override float TrackedProgress => memory == null ? 0 : memory.RememberLong(memoryKey);

    protected override void startImpl()
    {
        progressLootables = definer.GetProgressLootables(FindObjectsOfType<ProgressLootable>());
        foreach (var item in progressLootables)
        {
            item.Looted += OnLooted;
        }
        startScope(memoryKey);
    }

    private void OnLooted(ProgressLootable lootable)
    {
        if (!Active || Completed)
        {
            return;
        }
        if (Progress == 0)
        {
            startScope(memoryKey);
        }
        advance(memoryKey);
    }

    protected override void cleanUpImpl()
    {
        foreach (var item in progressLootables)
        {
            if (item != null)
            {
                item.Looted -= OnLooted;
            }
        }
    }
}
