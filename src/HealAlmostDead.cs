/*
 * Unlocks when any alive team member is healed from below 20 health. On gameplay start it captures
 * the alive survivors and subscribes to each one's HealthChanged, and Cleanup removes those
 * handlers.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;

public class HealAlmostDead : AbstractGameplayAchievement
{
    private CharacterBehaviour[] characters = null;
    private bool healed = false;

    private SurvivorManager survivorManager = null;
    protected override void Gameplaystarted()
    {
        Cleanup();
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        characters = survivorManager.AliveSurvivorsInTeam;
        foreach (CharacterBehaviour beh in characters)
        {
            if(beh!=null)
                beh.Character.Stats.HealthChanged += OnHealthChanged;
        }
    }
    protected override void Cleanup()
    {
        if(characters == null) { return; }
        foreach (CharacterBehaviour beh in characters)
        {
            if (beh != null)
                beh.Character.Stats.HealthChanged -= OnHealthChanged;
        }
    }

    private void OnHealthChanged(float old,float curr)
    {
        // A change counts only if the old value was under 20 and the new value is higher; e.g. 15
        // to 40 counts, while 25 to 40 or 15 to 10 does not.
        if (old >= 20f || curr <= old) { return; }
        healed = true;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if (healed)
        {
            Unlocked = true;
        }
    }
}
