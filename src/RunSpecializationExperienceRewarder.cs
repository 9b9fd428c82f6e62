/*
 * At game end, adds experience to the Leveling of the specialization selected at Start, then
 * saves, raising OnExperienceRewarded with the level and experience from before the grant. Daily
 * mode grants nothing; a chaos specialization gets exactly the experience still needed for its
 * next level and only on a win; any other gets the run's final score.
 */
using System;

using UnityEngine;

public class RunSpecializationExperienceRewarder : MonoBehaviour
{
    [SerializeField]
    private RunRater runRater = default;

    [SerializeField]
    private SaveGameManager saveGameManager = default;

    public event Action<int, long> OnExperienceRewarded;

    private Leveling _leveling;

    private RAGameManager gameManager;

    private void Start()
    {
        _leveling = GameObjectSingleton<RunSpecializationSelection>.Instance.CurrentRunSpecialization.Leveling;
        gameManager = RAGameManager.FindInstance();
        gameManager.GameFinished += RewardRunPointsAsExperience;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.GameFinished -= RewardRunPointsAsExperience;
        }
    }

    private void RewardRunPointsAsExperience(bool win)
    {
        if (!GameObjectSingleton<DailyModeController>.Instance.Active)
        {
            if (GameObjectSingleton<RunSpecializationSelection>.Instance.CurrentRunSpecialization is ChaosRunSpecialization)
            {
                if (win)
                {
                    AddExperience(_leveling.ExpForNextLevel);
                }
            }
            else
            {
                AddExperience(runRater.FinalScore);
            }
        }

        // The save runs on every game end, also when no experience was added.
        saveGameManager.Save();
    }

    private void AddExperience(long amount)
    {
        int oldLevel = _leveling.Level;
        long oldExp = _leveling.Experience;
        _leveling.AddExperience(amount);
        OnExperienceRewarded?.Invoke(oldLevel, oldExp);
    }
}
