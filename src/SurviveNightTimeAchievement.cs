/*
 * Unlocks after surviving timeNeeded seconds from the start of danger time. Gameplay start
 * subscribes to DangerTimeStarted. When it fires, Cleanup stops any earlier coroutine and resets
 * the counter, then a coroutine adds one second per tick and checks until Unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SurviveNightTimeAchievement : AbstractGameplayAchievement
{
    [SerializeField]
    private float timeNeeded = 0f;
    private Coroutine checkingRoutine = null;
    private int timeSurvived = 0;

    protected override void Gameplaystarted()
    {
        Cleanup();
        gameManager.DangerTimeStarted += OnNightStarted;
    }

    protected override void Cleanup()
    {
        if(checkingRoutine != null) { StopCoroutine(checkingRoutine); }
        if (gameManager!= null)
        {
            gameManager.DangerTimeStarted -= OnNightStarted;
        }
        timeSurvived = 0;
    }

    private void OnNightStarted()
    {
        // Calling Cleanup here also unsubscribes from DangerTimeStarted, so later nights in the
        // same run start no new timer.
        Cleanup();
        checkingRoutine = StartCoroutine(CheckingRoutine());
    }

    private IEnumerator CheckingRoutine()
    {
        var oneSecondWait = new WaitForSeconds(1f);
        while (!Unlocked)
        {
            yield return oneSecondWait;
            timeSurvived++;
            CheckAchievement();
        }
    }

    public override void CheckAchievement()
    {
        if(timeSurvived>= timeNeeded)
        {
            Unlocked = true;
        }
    }
}
