/*
 * Runs a chat vote over the mission cards in MissionsPanel, where vote n means the nth spawned
 * item. Each accepted vote adds to that card's count and highlights the card that is currently
 * leading. At the end, the leading card is selected and the result is posted to chat through the
 * TwitchIRC on this object.
 */
using System.Linq;
using UnityEngine;

public class MissionVotingEvent : AbstractVotingEvent
{
	private MissionsPanel missionPanel;

	public override string VotingName => "Missions";

	public override string VotingDescription
	{
		get
		{
			if (missionPanel == null)
			{
				missionPanel = FindObjectOfType<MissionsPanel>();
			}

			var alternativesText = string.Empty;
			var counter = 1;
			foreach (var item in missionPanel.SpawnedItems)
			{
				if (item is MissionCard card)
				{
					alternativesText += $"!vote {counter} -> {card.Mission.Name}\n";
					counter++;
				}
			}

			return "Vote for the next mission:" +
			       "Vote with !vote x\n" +
			       alternativesText;
		}
	}

	public override string CanceledDescription => "Voting was cancelled";
	public override string OptionsDescription => "1 , 2 , 3";

	protected override void VoteWasAdded(Vote newVote)
	{
		if (missionPanel == null)
		{
			missionPanel = FindObjectOfType<MissionsPanel>();
		}

		// validOption already accepted this choice as 1 to count, so vote "2" updates
		// SpawnedItems[1].
		int.TryParse(newVote.ChoiceString, out var missionNumber);
		var missionCard = missionPanel.SpawnedItems[missionNumber - 1] as MissionCard;
		missionCard.SetVotes(missionCard.Votes+1);
		UpdateMostVoted();
	}

	private void UpdateMostVoted()
	{
		if (missionPanel == null)
		{
			missionPanel = FindObjectOfType<MissionsPanel>();
		}

		int.TryParse(MostVotedOption, out var missionNumber);
		// A result of 0 means the leading choice did not parse, and then nothing is highlighted.
		if (missionNumber == 0) return;
		
		var missionCard = missionPanel.SpawnedItems[missionNumber - 1] as MissionCard;
			
		
		missionPanel.HighlightItem(missionCard);
	}

	protected override void FinishAction()
	{
		// Finish calls this only when votes exist, so MostVotedOption has a value, and
		// missionPanel was cached while those votes were being validated.
		int.TryParse(MostVotedOption, out var missionNumber);
		var missionCard = missionPanel.SpawnedItems[missionNumber - 1] as MissionCard;
		
		GetComponent<TwitchIRC>().SendMsg("Voting Finished. Selected Mission: "+missionCard.Mission.Name);
		missionCard.Select();
	}

	protected override void CancelAction()
	{
		GetComponent<TwitchIRC>().SendMsg(CanceledDescription);
	}

	protected override bool validOption(Vote newVote)
	{
		if (!int.TryParse(newVote.ChoiceString, out var missionNumber)) return false;
		
		if (missionPanel == null)
		{
			missionPanel = FindObjectOfType<MissionsPanel>();
		}

		if (missionPanel == null) return false;

		
		// Accepts 1 up to the spawned item count, for example 1 to 3 with three items; 0 and
		// negative numbers fail.
		return missionNumber > 0 &&	missionPanel.SpawnedItems.Count >= missionNumber;
	}
}
