/*
 * Marks a night mission as dangerous to its survivors. If the mission fails, reverting deals
 * lethal damage to every assigned character, with the modifier itself as the damage dealer.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Nightmissions/Modifiers/SurvivorDangerModifier")]
public class SurvivorDangerModifier : AbstractNightMissionModifier, IDamageDealer
{
    NightMissionSender nightMissionSender;
    public override bool CanStartMission => true;

    public override string GetInfo
    {
        get
        {
            return Loca.Get("night_missions/mod_survivor_danger");
        }
    }

    public override void ApplyModifier()
    {
        // The sender is cached here, so RevertModifier needs ApplyModifier to have run first.
        nightMissionSender = FindObjectOfType<NightMissionSender>();
    }

    public override void RevertModifier()
    {
        if (!nightMissionSender.sucess)
        {
            foreach (var character in nightMissionSender.SelectedMission.AssignedCharacters)
            {
                // A crit of 999999 damage is dealt to each assigned character, credited to this
                // modifier through IDamageDealer.
                character.DealDamage(new Damage() { damage = 999999, isCrit = true, dealer = this });
            }
        }
    }
}
