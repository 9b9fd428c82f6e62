/*
 * Unlocks if danger time begins in a run without any successful heal before it. Gameplay start
 * clears both flags and subscribes to the healer and the game manager. Heals only set a flag, and
 * the check runs when night starts.
 */
using UnityEngine;
public class NoHealDayAchievement : AbstractGameplayAchievement
{
    private SurvivorHealer survivorHealer = null;
    private bool healed = false;
    private bool reachedNightTime = false;
    protected override void Gameplaystarted()
    {
        Cleanup();
        reachedNightTime = false;
        healed = false;
        survivorHealer = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorHealer>();
        survivorHealer.OnSuccessfulHeal += OnHeal;
        gameManager.DangerTimeStarted += NightTimeStarted;
    }

    protected override void Cleanup()
    {
        if (survivorHealer!=null)
        {
            survivorHealer.OnSuccessfulHeal -= OnHeal;
        }
        if(gameManager!= null)
        {
            gameManager.DangerTimeStarted -= NightTimeStarted;
        }
    }

    private void NightTimeStarted()
    {
        reachedNightTime = true;
        CheckAchievement();
    }

    private void OnHeal(Vector3 pos)
    {
        // No check here; the decision happens when danger time starts, so heals after that do not
        // change it.
        healed = true;
    }

    public override void CheckAchievement()
    {
        if(reachedNightTime && !healed)
        {
            Unlocked = true;
        }
    }
}
