/*
 * Levels up every alive survivor in the team after a wave in which the serialized objective's
 * count grew by at least countNeeded. Each survivor's level-up effect plays later, when the bus
 * reports that character as shown. The objective count is snapshotted at wave start and again
 * after each wave finishes. charactersToLevel carries the leveled survivors from the wave's end to
 * those show events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelUpAllOnObjectiveComplete : AbstractDayRangeTriggeredRoom
{
    [SerializeField] private int countNeeded = 1;
    [SerializeField] private AbstractRunRatingPoints objective;
    [SerializeField] private RoomFeedbackIcon checkmark;
        
    private SurvivorManager survivorManager;
    /// <summary>
    /// Baseline of objective.Count taken at wave start; the gain over it decides whether this wave
    /// earns the level-up.
    /// </summary>
    private int countOnWaveStart;
    private bool showCheckmark = false;

    private List<CharacterBehaviour> charactersToLevel = new List<CharacterBehaviour>();

    public override int DaysNeededToPass
    {
        get { return 0; }
    }

    protected override void Start()
    {
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        base.Start();
        gameManager.WaveStarted += OnWaveStarted;
        bus.OnCharacterShown += OnCharacterShown;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= OnWaveStarted;
        }

        if (bus != null)
        {
            bus.OnCharacterShown -= OnCharacterShown;
        }
    }

    private void OnWaveStarted(int wave)
    {
        charactersToLevel.Clear();
        countOnWaveStart = objective.Count;
    }

    protected override void AfterWaveFinished()
    {
        int valueAfterWave = objective.Count;
        // Example: baseline 5, countNeeded 1 and a count of 6 after the wave give 6 >= 6, so the
        // team levels; a count of 5 would not.
        if (valueAfterWave >= countOnWaveStart + countNeeded)
        {
            showCheckmark = true;
            charactersToLevel = survivorManager.AliveSurvivorsInTeam.ToList();
            foreach (var c in charactersToLevel)
            {
                // The rank rises silently here; the visible effect waits for OnCharacterShown.
                c.GetComponentInChildren<CharacterRank>().IncreaseLevelWithoutEffect();
            }
        }

        // Re-baselining stops the same gain from counting again if AfterWaveFinished runs before
        // the next wave start.
        countOnWaveStart = valueAfterWave;
    }

    protected override void AfterBusExit()
    {
        CheckTrigger();
    }

    protected override void DoTrigger()
    {
        if (showCheckmark)
        {
            checkmark.PlayFeedback();
        }
    }

    private void OnCharacterShown(CharacterBehaviour character)
    {
        if (!charactersToLevel.Contains(character))
        {
            return;
        }

        character.GetComponentInChildren<CharacterRank>().levelUpEffect();
        // Removing the character makes the effect play once per level-up, even if the character is
        // shown again.
        charactersToLevel.Remove(character);
    }

    protected override void IncreaseDaysPassed()
    {
        //nothing to do here
    }
}
