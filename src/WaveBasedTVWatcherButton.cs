/*
 * TV button allowed once per wave: a successful watch hides it until the game manager raises
 * WaveStarted, which clears the flag. The handler is subscribed on enable after the base setup and
 * removed on disable.
 */
using UnityEngine;

public class WaveBasedTVWatcherButton : AbstractTvWatcherButton
{
    private RAGameManager gameManager;
    private bool          watchedThisWave;

    protected override string callerId()
    {
        return "wave";
    }


    protected override void OnEnable()
    {
        base.OnEnable();

        gameManager               = RAGameManager.FindInstance();
        gameManager.WaveStarted += OnWaveStarted;
    }

    void OnDisable()
    {
        gameManager.WaveStarted -= OnWaveStarted;
    }

    protected override void watchingComplete()
    {
        watchedThisWave = true;
    }

    protected override bool shouldHide()
    {
        return watchedThisWave;
    }
    
    void OnWaveStarted(int i)
    {
        watchedThisWave = false;
    }
}
