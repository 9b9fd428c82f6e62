/*
 * Turns on LevelAll on the scene's IncreaseLevelOnWaveWon while active, and turns it off on
 * disable.
 */
using UnityEngine;
using DG.Tweening;
using Assets.Scripts.Daily;

public class LevelUpSurvivorsDaildMod : AbstractDailyGameModifier
{
    private IncreaseLevelOnWaveWon levelIncreaser;
    
    public override void ActivateModifier()
    {
        levelIncreaser = FindObjectOfType<IncreaseLevelOnWaveWon>();
        levelIncreaser.LevelAll = true;
    }

    public override void DisableModifier()
    {
        // Covers Disable running before Activate, or after the found component was destroyed.
        if (levelIncreaser != null)
        {
            levelIncreaser.LevelAll = false;
        }
    }
}
