using System;
using UnityEngine;

/// <summary>
/// Level and experience of a run specialization; experience counts toward the next level and
/// each level needs more of it.
/// </summary>
public class Leveling
{
    private const long baseExperiencePerLevel = 1000;

    [SerializeField] private int level;
    [SerializeField] private long experience;

    public event Action<int> LevelChanged;

    public Leveling()
    {
        level = 1;
    }

    public Leveling(int level, long experience)
    {
        this.level = level;
        this.experience = experience;
    }

    public int Level => level;

    /// <summary>
    /// Experience gathered since the current level was reached.
    /// </summary>
    public long Experience => experience;

    /// <summary>
    /// Level 1 needs 1000, level 2 needs 2000, and so on.
    /// </summary>
    public long ExpForNextLevel => baseExperiencePerLevel * level;

    /// <summary>
    /// Raises LevelChanged once for every level gained; negative amounts are ignored.
    /// </summary>
    public void AddExperience(long amount)
    {
        if (amount <= 0)
        {
            return;
        }

        experience += amount;
        while (experience >= ExpForNextLevel)
        {
            experience -= ExpForNextLevel;
            level++;
            LevelChanged?.Invoke(level);
        }
    }
}
