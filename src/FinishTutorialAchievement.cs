/*
 * Unlocks once the tutorial has been completed, whether or not it was skipped.
 */
using DG.Tweening;
using UnityEngine;

public class FinishTutorialAchievement : AbstractAchievement
{
    private TutorialManager tutorialManager = null;
    private bool tutorialCompleted = false;

    protected override void OnEnable()
    {
        base.OnEnable();
        tutorialManager = GameObjectSingleton<TutorialManager>.Instance;
        tutorialManager.OnTutorialComplete += OnTutorialComplete;
        // Checks the static completion flag, so a tutorial already finished before subscribing
        // still unlocks.
        if (TutorialManager.IsTutorialComplete) { OnTutorialComplete(false); }

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (tutorialManager != null)
        {
            tutorialManager.OnTutorialComplete -= OnTutorialComplete;
        }
    }

    private void OnTutorialComplete(bool skipped)
    {
        // The skipped argument is ignored, so a skipped tutorial counts the same as a finished
        // one.
        tutorialCompleted = true;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if (tutorialCompleted)
        {
            Unlocked = true;
        }
    }
}
