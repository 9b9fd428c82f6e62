using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tells the game manager when the run is lost: once the survivors of the wave have been spawned,
/// the game is lost when none of them is left alive.
/// </summary>
public class GameOverEvaluator
{
    private SurvivorManager survivorManager;
    private bool survivorsSpawned;

    public void SetSurvivorSpawner(SurvivorManager manager)
    {
        if (survivorManager != null)
        {
            survivorManager.FinishedSpawning -= OnFinishedSpawning;
        }
        survivorManager = manager;
        survivorsSpawned = false;
        if (survivorManager != null)
        {
            survivorManager.FinishedSpawning += OnFinishedSpawning;
        }
    }

    private void OnFinishedSpawning(IEnumerable<CharacterBehaviour> survivors)
    {
        survivorsSpawned = true;
    }

    public bool IsGameLost
    {
        get
        {
            if (survivorManager == null || !survivorsSpawned)
            {
                return false;
            }
            CharacterBehaviour[] team = survivorManager.AliveSurvivorsInTeam;
            return team == null || !team.Any(IsAlive);
        }
    }

    private static bool IsAlive(CharacterBehaviour survivor)
    {
        return survivor != null && !survivor.Equals(null) && survivor.Character != null && !survivor.IsCompletelyDamaged;
    }
}
