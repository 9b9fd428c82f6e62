/*
 * Restricts a night mission to a range of assigned characters. The start check reads the mission
 * currently selected on the scene's NightMissionSender. The info text is chosen from four
 * localisation keys by which bound is in effect. Applying and reverting do nothing.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Nightmissions/Modifiers/CharacterLimitModifier")]
public class CharacterLimitModifier : AbstractNightMissionModifier
{
    private const string string_1_max = "night_missions/mod_1_survivor_max";
    private const string string_x_max = "night_missions/mod_x_survivor_max";
    private const string string_1_min = "night_missions/mod_1_survivor_min";
    private const string string_x_min = "night_missions/mod_x_survivor_min";
    [SerializeField]
    int maxCharacters;
    [SerializeField]
    int minCharacters;


    public override bool CanStartMission
    {
        get
        {
            // With no NightMissionSender in the scene the check fails rather than throwing. Both
            // bounds are inclusive, so with min 2 and max 4, counts 2 to 4 pass.
            var sender = FindObjectOfType<NightMissionSender>();
            return sender != null && sender.SelectedMission.AssignedCharacters.Count <= maxCharacters && sender.SelectedMission.AssignedCharacters.Count >= minCharacters;
        }
    }

    public override string GetInfo
    {
        get
        {
            // A max above 100 counts as no upper limit. For example, min 3 with max 200 gives the
            // "x min" text formatted with 3.
            if (minCharacters > 0 && maxCharacters > 100)
            {
                return minCharacters != 1 ? string.Format(Loca.Get(string_x_min), minCharacters) : Loca.Get(string_1_min);
            }

            // A min of zero or less counts as no lower limit. For example, min 0 with max 1 gives
            // the singular max text. Pairs such as min 1 with max 5 match neither branch and
            // return an empty string.
            if (minCharacters <= 0 && maxCharacters >= 1)
            {
                return maxCharacters != 1 ? string.Format(Loca.Get(string_x_max), maxCharacters) : Loca.Get(string_1_max);
            }

            return string.Empty;
        }
    }

    public override void ApplyModifier()
    {
    }

    public override void RevertModifier()
    {
    }

}
