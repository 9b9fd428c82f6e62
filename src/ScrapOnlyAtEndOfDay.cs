/*
 * Reports a DestroyChance of 1 while active and 0 otherwise, and pays scrap on every won wave
 * through the game manager's WaveWon event.
 */
using UnityEngine;
using Assets.Scripts.Daily;

public class ScrapOnlyAtEndOfDay : AbstractDailyGameModifier, 
    IChanceSetting
{
    private bool isActive = false;
    
    private RAGameManager gameManager;
    [SerializeField] private int baseScrapAmount;

    public float DestroyChance => isActive ? 1 : 0;

    public override void ActivateModifier()
    {
        isActive = true;
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWon += RecieveScrapReward;
    }

    private void RecieveScrapReward(int waveNumber)
    {
        // The reward grows with the wave: with baseScrapAmount 5, wave 4 pays 20.
        GameBalance.Instance.PartsBalance.AddAmount(waveNumber * baseScrapAmount);
    }

    public override void DisableModifier()
    {
        isActive = false;
        // Covers Disable running before Activate has set gameManager.
        if (gameManager != null)
        {
            gameManager.WaveWon -= RecieveScrapReward;
        }
    }
}
