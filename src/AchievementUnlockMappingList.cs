/*
 * Asset holding an inspector-assigned array of AchievementUnlockMapping entries, returned as the
 * same array by Mappings and null until assigned.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/AchievementMapping", order = 499)]
public class AchievementUnlockMappingList : ScriptableObject
{
    public AchievementUnlockMapping[] Mappings
    {
        get
        {
            return mappings;
        }
    }

    [SerializeField]
    private AchievementUnlockMapping[] mappings = null;
}
