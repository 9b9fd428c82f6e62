/*
 * Shows this object only when there is a saved run to continue and the current win streak is above
 * zero, checked once on start.
 */
using UnityEngine;

public class WinStreakResetWarning : MonoBehaviour
{
	[SerializeField]
	private RunPersistencyManager persistency;

	private void Start()
	{
		WinsTracker winsTracker = GameObjectSingleton<WinsTracker>.Instance;
		persistency.IsThereRunToContinue();
		base.gameObject.SetActive(winsTracker.CurrentWonGamesStreak > 0 && persistency.IsThereRunToContinue());
	}
}
