/*
 * Unlocks when every entry in the configured encyclopedia categories is unlocked. On enable it
 * gathers all entries, drops those persistency already reports as unlocked, and then removes
 * entries from the remaining list as unlock state changes arrive.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class CompleteEncyclopediaAchievement : AbstractAchievement
{
    [SerializeField]
    private EncyclopediaCategory[] categories = default;

    private List<IEncyclopediaEntry> lockedEntries;

    protected override void OnEnable()
    {
        base.OnEnable();

        lockedEntries = categories.SelectMany(t => t.Contents).ToList();

        // Matches are collected first and removed afterwards, since a list can't be changed while
        // foreach enumerates it.
        List<IEncyclopediaEntry> entriesToRemove = new List<IEncyclopediaEntry>();
        foreach (IEncyclopediaEntry entry in lockedEntries)
        {
            if (persistency.IsUnlocked(entry))
            {
                entriesToRemove.Add(entry);
            }
        }

        lockedEntries.RemoveAll(t => entriesToRemove.Contains(t));
        // OnEnable doesn't call CheckAchievement, so with nothing left the unlock waits for the
        // next qualifying change.
        persistency.OnUnlockStateChanged += OnUnlockStateChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (persistency != null)
        {
            persistency.OnUnlockStateChanged -= OnUnlockStateChanged;
        }
    }

    private void OnUnlockStateChanged(IEncyclopediaEntry entry, EncyclopediaUnlockState state)
    {
        // Any state ordered at or above Hidden counts, relying on the enum's value order.
        if (state >= EncyclopediaUnlockState.Hidden)
        {
            if (lockedEntries.Contains(entry))
            {
                lockedEntries.Remove(entry);
            }

            CheckAchievement();
        }
    }

    public override void CheckAchievement()
    {
        if (lockedEntries.Count == 0)
        {
            Unlocked = true;
        }
    }
}
