/*
 * Makes the mission cards non-interactive and click-through while a vote runs, and restores them
 * when it ends, by listening to a VotingManager's start and finish events.
 */
using UnityEngine;

public class MissionVotingPanel : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup cardsCanvas;

    private VotingManager votingManager;

    private void Start()
    {
        // Without a VotingManager in the scene the cards simply stay usable.
        this.votingManager = FindObjectOfType<VotingManager>();

        if (this.votingManager != null)
        {
            this.votingManager.StartedVotingEvent += this.StartedVotingEvent;
            this.votingManager.FinishedVotingEvent += this.FinishedVotingEvent;
        }

        this.SetCanvasBlock(false);
    }

    private void OnDestroy()
    {
        if (this.votingManager != null)
        {
            this.votingManager.StartedVotingEvent -= this.StartedVotingEvent;
            this.votingManager.FinishedVotingEvent -= this.FinishedVotingEvent;
        }
    }

    private void StartedVotingEvent(AbstractVotingEvent _event)
    {
        this.SetCanvasBlock(true);
    }

    /// <summary>
    /// Unblocks whether or not the vote succeeded.
    /// </summary>
    private void FinishedVotingEvent(AbstractVotingEvent _event, bool success)
    {
        this.SetCanvasBlock(false);
    }

    private void SetCanvasBlock(bool blocking)
    {
        this.cardsCanvas.interactable = !blocking;
        this.cardsCanvas.blocksRaycasts = !blocking;
    }
}
