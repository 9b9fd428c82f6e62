/*
 * Base component for a timed chat vote. StartVoting clears the earlier votes and records the start
 * time. While voting is active, AddVote accepts one vote per viewer, and Update calls Finish once
 * the elapsed time reaches TimeToVote. Subclasses supply the option check and the finish, cancel
 * and no-vote actions, and Finish and Cancel raise VotingFinished with true and false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public abstract class AbstractVotingEvent : MonoBehaviour
{
	protected float voteStartingTime;

	protected readonly List<Vote> votes = new List<Vote>();

	public abstract string VotingName { get; }
	public abstract string VotingDescription { get; }
	public abstract string CanceledDescription { get; }
	public abstract string OptionsDescription { get; }
	/// <summary>
	/// -1 means the duration has not been read yet; TimeToVote loads it from
	/// TwitchVotingTimeSetting on first access and keeps it for later rounds.
	/// </summary>
	private float timeToVote = -1;

	protected abstract bool validOption(Vote newVote);
	[Sirenix.OdinInspector.Button("Try finish action")]
	protected abstract void FinishAction();
	protected abstract void CancelAction();


	public event Action<AbstractVotingEvent, bool> VotingFinished;

	protected float TimeToVote
	{
		get
		{
			if (timeToVote < 0)
			{
				timeToVote = TwitchVotingTimeSetting.Seconds;
			}

			return timeToVote;
		}
	}

	public bool IsVotingActive { get; private set; }
	public bool IsVotingFinished => ElapsedVoteTime >= TimeToVote;
	public float RemainingVoteTime => TimeToVote - ElapsedVoteTime;
	public float ElapsedVoteTime => Time.time - voteStartingTime;

	protected string MostVotedOption  
	{
		get
		{
			// Groups the votes by choice and takes the key of the largest group. GroupBy keeps
			// first-seen order and OrderByDescending is stable, so on a tie the option voted for
			// first wins. First throws on an empty list, and Finish sends the no-vote case to
			// DefaultAction instead.
			return votes.GroupBy(t => t.ChoiceString)
				                           .OrderByDescending(o => o.Count())
				                           .Select(g => g.Key)
				                           .First();
		}
	}
	
	public bool AddVote(Vote newVote)
	{
		if (!(IsVotingActive && validVote(newVote))) return false;
		votes.Add(newVote);
		VoteWasAdded(newVote);
		return true;
	}

	private bool validVote(Vote newVote)
	{
		// A viewer's second vote is rejected even if it names a different option.
		bool alreadyVoted = votes.Any(v => v.Viewer == newVote.Viewer);
		return !alreadyVoted && validOption(newVote);
	}

	public void StartVoting()
	{
		// The hook runs before the list is cleared and the clock is reset, so overrides still see
		// the previous round's votes.
		beforeVotingStart();

		votes.Clear();
		IsVotingActive = true;
		voteStartingTime = Time.time;
	}

	protected virtual void beforeVotingStart()
	{
	}

	public void Cancel()
	{
		IsVotingActive = false;
		CancelAction();
		VotingFinished?.Invoke(this, false);
	}

	public void Finish()
	{
		IsVotingActive = false;
		if (!votes.Any())
		{
			DefaultAction();
		}
		else
		{
			FinishAction();
		}
		VotingFinished?.Invoke(this, true);
	}

	protected virtual void DefaultAction()
	{
	}

	protected virtual void VoteWasAdded(Vote newVote)
	{
	}

	/// <summary>
	/// Finish sets IsVotingActive to false, so this per-frame check ends each round only once.
	/// </summary>
	private void Update()
	{
		if (!IsVotingActive) return;
		if (!IsVotingFinished) return;
		Finish();
	}
}
