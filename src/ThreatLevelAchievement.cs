/*
 * Unlocks once the zombie threat level reaches needed. Enabling subscribes to the threat manager
 * and applies its current level at once, and each change overwrites the stored level and
 * re-checks. Only success sets Unlocked, so a later drop in threat does not undo it.
 */
using UnityEngine;
public class ThreatLevelAchievement : AbstractAchievement
{
    [SerializeField]
    private int needed = 0;
    private ZombieThreatManager threatManager = null;
    private int current = 0;

    protected override void OnEnable()
    {
        base.OnEnable();
        threatManager = GameObjectSingleton<ZombieThreatManager>.Instance;
        threatManager.ThreatLevelChanged += OnThreatLevelChanged;
        OnThreatLevelChanged(threatManager.ZombieThreatLevel);
    }

    private void OnThreatLevelChanged(int zombieThreatLevel)
    {
        current = zombieThreatLevel;
        CheckAchievement();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (threatManager != null) { 
            threatManager.ThreatLevelChanged -= OnThreatLevelChanged; 
        }
    }
    public override void CheckAchievement()
    {
        if(current >= needed)
        {
            Unlocked = true;
        }
    }
}
