using System;
using UnityEngine;

/// <summary>
/// Runs the chat votings: while Twitch is on, a mission vote starts whenever the mission choice
/// opens and is cancelled when the choice closes before it ends. Chat votes go to the running
/// voting.
/// </summary>
public class VotingManager : MonoBehaviour
{
    [SerializeField]
    private MissionVotingEvent missionVoting;

    [SerializeField]
    private TwitchIRC irc;

    private GUIStateManager guiStateManager;

    public event Action<AbstractVotingEvent> StartedVotingEvent;

    public event Action<AbstractVotingEvent, bool> FinishedVotingEvent;

    public AbstractVotingEvent CurrentVotingEvent { get; private set; }

    public bool IsVotingActive => CurrentVotingEvent != null && CurrentVotingEvent.IsVotingActive;

    private void Start()
    {
        if (irc == null)
            irc = GetComponent<TwitchIRC>();

        guiStateManager = FindObjectOfType<GUIStateManager>();
        if (guiStateManager != null)
            guiStateManager.OnStateChange += OnStateChange;
    }

    private void OnDestroy()
    {
        if (guiStateManager != null)
            guiStateManager.OnStateChange -= OnStateChange;
    }

    private void OnStateChange(GUIState state)
    {
        if (state == GUIState.MissionSelect)
        {
            if (TwitchSetting.Active && missionVoting != null)
                StartVoting(missionVoting);
        }
        else if (IsVotingActive)
        {
            CancelVoting();
        }
    }

    public void StartVoting(AbstractVotingEvent votingEvent)
    {
        if (IsVotingActive)
            CancelVoting();

        CurrentVotingEvent = votingEvent;
        votingEvent.VotingFinished += OnVotingFinished;
        votingEvent.StartVoting();
        sendToChat(votingEvent.VotingDescription);
        StartedVotingEvent?.Invoke(votingEvent);
    }

    public void CancelVoting()
    {
        if (CurrentVotingEvent != null)
            CurrentVotingEvent.Cancel();
    }

    public bool AddVote(Vote vote)
    {
        return IsVotingActive && CurrentVotingEvent.AddVote(vote);
    }

    private void OnVotingFinished(AbstractVotingEvent votingEvent, bool success)
    {
        votingEvent.VotingFinished -= OnVotingFinished;
        if (CurrentVotingEvent == votingEvent)
            CurrentVotingEvent = null;
        FinishedVotingEvent?.Invoke(votingEvent, success);
    }

    private void sendToChat(string text)
    {
        if (irc == null || string.IsNullOrEmpty(text))
            return;
        // Chat lines cannot hold line breaks, so each line is sent on its own.
        foreach (var line in text.Split('\n'))
        {
            if (line.Trim().Length > 0)
                irc.SendMsg(line);
        }
    }
}
