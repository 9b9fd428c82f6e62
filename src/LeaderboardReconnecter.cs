/*
 * Polls the social platform every frame and shows the main, reconnecting or disconnected view to
 * match its state. When the state turns to Connected, a short delayed call does one of two things.
 * If the LeaderboardManager has a failed or running submission, it marks a score for resubmission.
 * Otherwise it refreshes the sibling LeaderboardUi when the parent panel is expanded. Update then
 * resubmits once no submission is running. The component removes itself in Awake if the platform
 * does not implement the disconnectable interface.
 */
using UnityEngine;
using PS.Social;
using DG.Tweening;

public class LeaderboardReconnecter : MonoBehaviour
{

	[SerializeField] private GameObject mainView;
	[SerializeField] private GameObject disconnectedView;
	[SerializeField] private GameObject reconnectingView;

	private IHighscoreDisconnectableSocialPlatform socialPlatform;
	private AbstractExpandablePanel parentPanel;
	private LeaderboardManager leaderboardManager;
	private bool needsToSubmitScore;

	private StatusType status;
	public StatusType Status
	{
		set
		{
			// Views and the delayed work run only when the state changes.
			if (status == value)
			{
				return;
			}

			status = value;
			mainView.SetActive(status == StatusType.Connected);
			reconnectingView.SetActive(status == StatusType.Reconnecting);
			disconnectedView.SetActive(status == StatusType.Disconnected);

			if (status == StatusType.Connected)
			{
				DOVirtual.DelayedCall(0.1f, () =>
				{

					// Try to submit score
					leaderboardManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LeaderboardManager>();
					if (leaderboardManager != null)
					{
						// The refresh is skipped here, since a resubmission is still pending.
						if (leaderboardManager.hasFailedFinalSubmission || leaderboardManager.isSubmitting)
						{
							needsToSubmitScore = true;
							return;
						}
					}

					// Refresh our current page
					if (parentPanel != null && parentPanel.IsExpanded)
					{

						var leaderboardUi = GetComponent<LeaderboardUi>();
						if (leaderboardUi != null)
						{
							leaderboardUi.displayScoreForCurrentSelection();
						}
					}
				});
			}
		}

		get { return status; }
	}

	private void Awake()
	{
		socialPlatform = SocialPlatformFactory.Instance as IHighscoreDisconnectableSocialPlatform;
		if (socialPlatform == null)
		{
			// Removes only this component; Update depends on socialPlatform being set.
			Destroy(this);
			return;
		}

		parentPanel = GetComponentInParent<AbstractExpandablePanel>();
	}

	public void HandleReconnectButton()
	{
		if (socialPlatform != null && socialPlatform.IsDisconnected)
		{
			socialPlatform.TryToReconnectHighscores();
		}
	}

	private void Update()
	{
		// Disconnected is checked first, so it wins over Reconnecting.
		if (socialPlatform.IsDisconnected)
		{
			Status = StatusType.Disconnected;
		}
		else if (socialPlatform.IsReconnecting)
		{
			Status = StatusType.Reconnecting;
		}
		else
		{
			Status = StatusType.Connected;
			if (needsToSubmitScore)
			{
				if (leaderboardManager != null)
				{
					if (!leaderboardManager.isSubmitting)
					{
						if (leaderboardManager.hasFailedFinalSubmission)
						{
							leaderboardManager.SubmitFinalScore();
						}

						// The flag clears once no submission is running, whether or not a resubmit
						// was needed.
						needsToSubmitScore = false;
					}
				}
				else
				{
					needsToSubmitScore = false;
				}
			}
		}
	}

	public enum StatusType
	{

		Connected,
		Reconnecting,
		Disconnected,
	}
}
