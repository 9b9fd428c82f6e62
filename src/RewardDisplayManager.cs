/*
 * Queues redeemed bundles together with callbacks and plays them through one coroutine.
 * StartRewardSequence enqueues a bundle and starts showPendingSequences only when no loop is
 * running. That loop shows each reward of a bundle for durationPerReward real seconds, then hides
 * the display, calls that bundle's callback and takes the next entry. IsShowing is the shared flag
 * that keeps a second coroutine from starting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PS.Games.RA.Game.RewardSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the rewards of redeemed bundles one after another (icon and amount), on unscaled time;
/// bundles that arrive while one is shown wait their turn.
/// </summary>
public class RewardDisplayManager : GameObjectSingleton<RewardDisplayManager>
{
    [SerializeField] private GameObject displayRoot;
    [SerializeField] private Image rewardIcon;
    [SerializeField] private TextMeshProUGUI amountField;
    [SerializeField] private float durationPerReward = 1.5f;

    private readonly Queue<(RewardBundle bundle, Action onFinished)> pendingSequences = new Queue<(RewardBundle, Action)>();

    protected override bool dontDestroyOnLoad => false;

    public bool IsShowing { get; private set; }

    public void StartRewardSequence(RewardBundle bundle, Action onFinished)
    {
        pendingSequences.Enqueue((bundle, onFinished));
        // IsShowing stays true until the queue is empty, so a bundle queued during playback is
        // picked up by the loop that is already running.
        if (!IsShowing)
        {
            StartCoroutine(showPendingSequences());
        }
    }

    private IEnumerator showPendingSequences()
    {
        IsShowing = true;
        while (pendingSequences.Count > 0)
        {
            var (bundle, onFinished) = pendingSequences.Dequeue();
            // A null bundle shows nothing, but its callback still runs.
            if (bundle != null)
            {
                foreach (var reward in bundle.Rewards)
                {
                    showReward(reward);
                    yield return new WaitForSecondsRealtime(durationPerReward);
                }
            }

            // The display is hidden between bundles, and after an empty bundle too, before its
            // callback runs.
            setVisible(false);
            onFinished?.Invoke();
        }

        IsShowing = false;
    }

    private void showReward(Reward reward)
    {
        setVisible(true);
        if (rewardIcon != null)
        {
            rewardIcon.sprite = reward.Icon;
        }

        if (amountField != null)
        {
            // A reward that is already redeemed shows the amount it provided. Otherwise it shows
            // its configured arguments.
            var arguments = reward.Redeemed ? reward.ProvidedArguments : reward.Arguments;
            amountField.text = "+" + NumberToString.Format(arguments.Amount);
        }
    }

    private void setVisible(bool visible)
    {
        if (displayRoot != null)
        {
            displayRoot.SetActive(visible);
        }
    }
}
