/*
 * Base for achievement components: each subclass decides in CheckAchievement when to set Unlocked,
 * and the first change of Unlocked to true runs Unlock. Unlock reports the achievement ID through
 * SocialAccess and marks the data unlocked in the encyclopedia persistency, but only when daily
 * mode is off (or the subclass allows daily unlocks) and the tutorial is not active.
 */
using PS.Social;

using UnityEngine;

public abstract class AbstractAchievement : MonoBehaviour
{
    [SerializeField]
    protected EncyclopediaPersistency persistency = default;

    [SerializeField]
    private AchievementData data = default;

    private bool unlocked;

    public bool Unlocked
    {
        get
        {
            return unlocked;
        }

        set
        {
            // Assigning the current value does nothing, so Unlock runs at most once per instance.
            if (unlocked == value)
            {
                return;
            }

            unlocked = value;

            if (unlocked)
            {
                Unlock();
            }
        }
    }

    /// <summary>
    /// AchievementData is used to get the string ID to Unlock
    /// </summary>
    public AchievementData Data
    {
        get
        {
            return data;
        }
    }

    protected virtual bool unlockableInDailyMode
    {
        get
        {
            return false;
        }
    }

    protected virtual void OnEnable() {}

    protected virtual void OnDisable() {}

    public abstract void CheckAchievement();

    private void Unlock()
    {
        if (!GameObjectSingleton<DailyModeController>.Instance.Active || unlockableInDailyMode)
        {
            if (!GameObjectSingleton<TutorialManager>.Instance.Active)
            {
                SocialAccess.Instance.UnlockAchievement(data.AchievementId);
                persistency.SetUnlockState(data, EncyclopediaUnlockState.Unlocked);
            }
        }

        // The component is destroyed even when daily mode or the tutorial blocked the report, so
        // this instance never retries.
        Destroy(this);
    }
}
