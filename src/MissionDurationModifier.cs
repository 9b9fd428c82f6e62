/*
 * Makes a modifier that sets the selected mission's remaining days to a configured duration when
 * applied. It never blocks a start, and reverting does nothing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Nightmissions/Modifiers/MissionDurationModifier")]
public class MissionDurationModifier : AbstractNightMissionModifier
{
    [SerializeField]
    int daysDuration = 2;

    public override bool CanStartMission => true;

    public override string GetInfo
    {
        get
        {
            return string.Format(Loca.Get("night_missions/mod_x_day_duration"),daysDuration);
        }
    }

    public override void ApplyModifier()
    {
        // Throws if no NightMissionSender is in the scene when the modifier is applied.
        FindObjectOfType<NightMissionSender>().SelectedMission.DaysRemaining = daysDuration;
    }

    public override void RevertModifier()
    {
    }
}
