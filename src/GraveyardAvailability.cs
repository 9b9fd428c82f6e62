/*
 * The graveyard mission is allowed only when the team has room for another survivor and some
 * character has died (DayDied not -1) without being revived.
 */
using System.Linq;

public class GraveyardAvailability : AbstractAvailabilityChecker {
	public override bool IsAvailable => GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Length < GameObjectSingleton<SurvivorManager>.Instance.MaximumSurvivors && RunStateFactory.Instance.Characters.Any(t => t.Stats.DayDied != -1 && !t.Stats.WasRevived);
}
