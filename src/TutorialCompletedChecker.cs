/*
 * Decides at startup whether to run the tutorial. A completed tutorial continues straight away,
 * players whose data shows earlier play get a yes/no prompt, and new players start the tutorial
 * directly.
 */
using System;
using UnityEngine;

public sealed class TutorialCompletedChecker : MonoBehaviour
{
    [SerializeField] private RunSpecializationList runSpecializations;

    public bool HasPlayedgameBefore
    {
        get
        {
            var hasPlayed = false;
            // A player counts as having played before if any run specialization is above level 1.
            foreach (var specialization in runSpecializations.Objects<RunSpecialization>())
            {
                if (specialization.CurrentLevel > 1)
                {
                    hasPlayed = true;
                }
            }

            return hasPlayed;
        }
    }

    public void CheckIfNeedsTutorial(Action startTutorialCallback, Action continueCallback)
    {
        if (TutorialManager.IsTutorialComplete)
        {
            continueCallback?.Invoke();
            return;
        }

        if (HasPlayedgameBefore)
        {
            var popup = Popup.Instance;
            popup.SetText("tutorials/prompt_played_before_title", "tutorials/prompt_played_before_description", "yes",
                "no", true);
            // Answering no marks the tutorial skipped, which also marks both tutorials complete,
            // and then continues; answering yes starts the tutorial.
            popup.SetCustomCancelAction(() =>
            {
                GameObjectSingleton<TutorialManager>.Instance.SetTutorialAsSkipped();
                continueCallback?.Invoke();
            });
            popup.ShowPrompt(startTutorialCallback);
        }
        else
        {
            startTutorialCallback();
        }
    }
}
