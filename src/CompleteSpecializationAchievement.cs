/*
 * Unlocks once at least amountNeeded of the configured specializations report
 * HasEverythingUnlocked, recounting after each experience reward from the scene's
 * RunSpecializationExperienceRewarder.
 */
using System.Linq;

using UnityEngine;

public class CompleteSpecializationAchievement : AbstractAchievement
{
    [SerializeField]
    private RunSpecialization[] specializations = default;

    [SerializeField]
    private int amountNeeded = 1;

    private RunSpecializationExperienceRewarder rewarder;

    protected override void OnEnable()
    {
        base.OnEnable();
        // The scene must contain a rewarder, since the next line subscribes to it unchecked.
        rewarder = FindObjectOfType<RunSpecializationExperienceRewarder>();
        rewarder.OnExperienceRewarded += OnExperienceRewarded;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (rewarder != null)
        {
            rewarder.OnExperienceRewarded -= OnExperienceRewarded;
        }
    }

    private void OnExperienceRewarded(int oldLevel, long oldExperience)
    {
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        var hasAmountOfClassesMaxed = specializations.Count(t => t.HasEverythingUnlocked()) >= amountNeeded;
        // A count below amountNeeded assigns false, which only stores the flag; Unlock runs only
        // on a change to true.
        Unlocked = hasAmountOfClassesMaxed;
    }
}
