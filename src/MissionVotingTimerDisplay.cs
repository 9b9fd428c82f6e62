/*
 * Replaces this label's text with a once-per-second countdown while a mission vote runs, then puts
 * its localized term back. Start subscribes to the voting manager's start and finish events.
 * Starting a mission vote disables the Localize component and launches the countdown coroutine.
 * Finishing any vote stops that coroutine and re-enables the component.
 */
using I2.Loc;
using System.Collections;
using TMPro;
using UnityEngine;

public class MissionVotingTimerDisplay : MonoBehaviour
{
    TextMeshProUGUI textField;
    VotingManager votingManager;
    
    Localize locaComponent;

    MissionVotingEvent currentEvent;

    Coroutine coroutine;

    private void Start()
    {
        textField = GetComponent<TextMeshProUGUI>();
        locaComponent = GetComponent<Localize>();

        // If no VotingManager exists in the scene, no handlers are attached and the label keeps
        // its normal localized text.
        votingManager = FindObjectOfType<VotingManager>();
        if (votingManager != null)
        {
            votingManager.StartedVotingEvent += StartedVotingEvent;
            votingManager.FinishedVotingEvent += FinishedVotingEvent;
        }
    }

    private void OnDestroy()
    {
        if (votingManager != null)
        {
            votingManager.StartedVotingEvent -= StartedVotingEvent;
            votingManager.FinishedVotingEvent -= FinishedVotingEvent;
        }
    }

    void StartedVotingEvent(AbstractVotingEvent votingEvent)
    {
        // Votes of any other type return here, so the countdown only ever runs for mission votes.
        var mission = votingEvent as MissionVotingEvent;
        if(mission == null)
        {
            return;
        }

        // Disabled first so the Localize component does not write its term back over the countdown
        // text.
        locaComponent.enabled = false;
        currentEvent = mission;
        coroutine = StartCoroutine(Routine());
    }

    void FinishedVotingEvent(AbstractVotingEvent votingEvent, bool success)
    {
        if(coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        // Runs for every finished vote, including non-mission ones, so the term is restored even
        // when no countdown was started.
        ReturnNormalText();
    }

    IEnumerator Routine()
    {
        WaitForSeconds secondDelay = new WaitForSeconds(1);

        while (true)
        {
            if(currentEvent == null)
            {
                ReturnNormalText();
                yield break;
            }

            // Remaining time is rounded to whole seconds, so 12.6 shows as 13. It is placed in the
            // seconds string, and that result goes into the in-progress string.
            string additionalInformation = string.Format(
                Loca.Get("weapon_stats/stat_seconds"), Mathf.Round(currentEvent.RemainingVoteTime));

            textField.text = string.Format(Loca.Get("Twitch/twitch_voting_in_progress"), additionalInformation).ToUpper();

            // One WaitForSeconds instance is reused, so each loop pass waits one second without
            // allocating a new one.
            yield return secondDelay;
        }
    }

    private void ReturnNormalText()
    {
        locaComponent.enabled = true;
        // Sets the text from the component's term in upper case, matching the casing of the
        // countdown.
        textField.text = Loca.Get(locaComponent.Term).ToUpper();
    }
}
