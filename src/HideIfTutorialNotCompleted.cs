/*
 * Shows its GameObject only once the tutorial is complete. Before that it hides it, unless
 * ignoreIfPlayedBefore is set; then a TutorialCompletedChecker that reports an earlier game shows
 * it, and a missing checker leaves it unchanged. The state is decided in Awake and again 0.1
 * seconds after each tutorial-complete event, and also after tutorial resets when
 * refreshOnTutorialReset is set.
 */
using DG.Tweening;
using UnityEngine;

public class HideIfTutorialNotCompleted : MonoBehaviour
{
	private TutorialManager tutorialManager;

	[SerializeField]
	private bool ignoreIfPlayedBefore;

	[SerializeField]
	private bool refreshOnTutorialReset;

	private void Awake()
	{
		tutorialManager = GameObjectSingleton<TutorialManager>.Instance;
		tutorialManager.OnTutorialComplete += Refresh;

		if (refreshOnTutorialReset)
			tutorialManager.OnTutorialReset += Refresh;

		DetermineState();
	}


	private void DetermineState()
	{
		if (TutorialManager.IsTutorialComplete)
		{
			gameObject.SetActive(true);
		}
		else
		{
			if (ignoreIfPlayedBefore)
			{
				var playedGame = FindObjectOfType<TutorialCompletedChecker>();
				// If no checker is found, the object keeps whatever active state it already had.
				if (playedGame != null)
				{
					if (playedGame.HasPlayedgameBefore)
					{
						gameObject.SetActive(true);
					}
					else
					{
						gameObject.SetActive(false);
					}
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}

	private void OnDestroy()
	{
		if (tutorialManager != null)
		{
			tutorialManager.OnTutorialComplete -= Refresh;
			// OnTutorialReset is removed even when it was never added, which does nothing for a C#
			// event.
			tutorialManager.OnTutorialReset -= Refresh;
		}
	}

	/// <summary>
	/// This overload fits OnTutorialComplete's bool parameter, which it ignores.
	/// </summary>
	void Refresh(bool skipped)
	{
		Refresh();
	}

	void Refresh()
	{
		// The false argument makes the delay follow Time.timeScale, so with a time scale of 0 the
		// re-check waits.
		DOVirtual.DelayedCall(0.1f, delegate
		{
			DetermineState();
		}, false);
	}
}
