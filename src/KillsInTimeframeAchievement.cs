/*
 * Unlocks when zombieKillsNeeded kills fall within one window of timeFrame seconds. The first kill
 * opens the window with a DOTween delayed call, later kills add to the count, and the count is
 * checked and reset when the call fires.
 */
using DG.Tweening;
using UnityEngine;
public class KillsInTimeframeAchievement : AbstractZombieKillAchievement
{
    [SerializeField]
    private int zombieKillsNeeded = 10;
    [SerializeField]
    private float timeFrame = 0.1f;

    private int currentKills = 0;
    private bool timing = false;

    protected override void OnZombieKilled(IDamagable zombie,IDamageDealer dealer)
    {
        currentKills += 1;
        if (!timing) {
            timing = true; 
            // isIndependentUpdate false ties the delay to scaled game time.
            DOVirtual.DelayedCall(timeFrame, () => CheckForEnoughKills()).SetUpdate(isIndependentUpdate: false);
        }
    }

    private void CheckForEnoughKills()
    {
        CheckAchievement();
        timing = false;
        currentKills = 0;
    }

    public override void CheckAchievement()
    {
        if(currentKills >= zombieKillsNeeded)
        {
            Unlocked = true;
        }
    }
}
