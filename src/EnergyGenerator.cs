/*
 * Adds a fixed number of tokens to an EnergyType on a repeating timer while a wave runs. The loop
 * starts on the game manager's WaveStarted event and is killed on WaveWon or when the object is
 * destroyed. With resetTickingLoopOnUse set, spending tokens restarts the running loop, so the
 * next tick comes a full tickrate after the spend.
 */
using DG.Tweening;
using UnityEngine;

public class EnergyGenerator : MonoBehaviour
{
    [SerializeField] private int amount;
    [SerializeField] private EnergyType energy;
    private Tween energyTweener;
    private RAGameManager manager;
    [SerializeField] private float tickrate;
    [SerializeField] private bool resetTickingLoopOnUse = false;

    public int Amount
    {
        get { return amount; }
        set { amount = value; }
    }

    public float Tickrate
    {
        get { return tickrate; }
        set { tickrate = value; }
    }

    private void Awake()
    {
        if (resetTickingLoopOnUse)
        {
            energy.TokensWereUsed += OnTokensWereUsed;
        }

        manager = RAGameManager.FindInstance();
        if (manager == null)
            return;

        manager.WaveStarted += StartProvidingEnergy;

        manager.WaveWon += StopProvidingEnergy;
    }

    private void OnTokensWereUsed()
    {
        // Restart only a loop that is already running, so spending tokens between waves does not
        // start generation early.
        if (energyTweener == null || !energyTweener.IsActive())
            return;

        StopProvidingEnergy(0);
        StartProvidingEnergy(0);
    }

    private void OnDestroy()
    {
        StopProvidingEnergy(0);
        
        if (energy != null)
        {
            energy.TokensWereUsed -= OnTokensWereUsed;
        }

        if (manager == null)
            return;

        manager.WaveStarted -= StartProvidingEnergy;

        manager.WaveWon -= StopProvidingEnergy;
    }

    private void StopProvidingEnergy(int waveNum)
    {
        energyTweener?.Kill();
    }

    private void StartProvidingEnergy(int waveNum)
    {
        // SetLoops(-1) repeats without end and SetUpdate(false) keeps the timer on scaled time;
        // amount is read at each tick, tickrate only here.
        energyTweener = DOVirtual.DelayedCall(tickrate, () => { energy.AddTokens(amount); }).SetLoops(-1)
            .SetUpdate(false);
    }
}
