using UnityEngine;

/// <summary>
/// Asset that picks, out of the map's progress lootables, the ones an objective or a rule is about.
/// </summary>
public abstract class AbstractProgressLootableDefiner : ScriptableObject
{
    public abstract ProgressLootable[] GetProgressLootables(ProgressLootable[] progressLootables);
}
