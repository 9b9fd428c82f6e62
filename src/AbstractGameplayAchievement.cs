/*
 * Base for achievements tracked during a run: on enable it subscribes to the RAGameManager,
 * routing WaveStarted to Gameplaystarted and both WaveWon and GameFinished to GameplayFinished,
 * which by default calls Cleanup. Disable unsubscribes these events and also calls Cleanup.
 */
using UnityEngine;

public abstract class AbstractGameplayAchievement : AbstractAchievement
{
    protected RAGameManager gameManager;

    protected override void OnEnable()
    {
        base.OnEnable();
        // The scene must provide a manager here, as the next lines subscribe to it without a null
        // check.
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += WaveStarted;
        gameManager.WaveWon += WaveWon;
        gameManager.GameFinished += GameFinished;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (gameManager != null)
        {
            gameManager.WaveStarted -= WaveStarted;
            gameManager.WaveWon -= WaveWon;
            gameManager.GameFinished -= GameFinished;
        }

        Cleanup();
    }

    private void WaveStarted(int wave)
    {
        Gameplaystarted();
    }

    private void WaveWon(int wave)
    {
        GameplayFinished();
    }

    protected virtual void GameFinished(bool win)
    {
        GameplayFinished();
    }

    protected virtual void GameplayFinished()
    {
        Cleanup();
    }

    protected abstract void Cleanup();

    protected abstract void Gameplaystarted();
}
