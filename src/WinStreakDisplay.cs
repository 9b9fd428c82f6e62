/*
 * Shows the current win streak once on start, either as a bare number or as localized text that is
 * refreshed on each language change. The object is shown only when the presence of a saved run
 * matches needsRunInProgress and, unless displayWhenZero is set, only for a positive streak.
 */
using TMPro;
using UnityEngine;

public class WinStreakDisplay : MonoBehaviour
{
	[SerializeField]
	private RunPersistencyManager persistency;

	[SerializeField]
	private bool needsRunInProgress;

	[SerializeField]
	private bool displayWhenZero;

	[SerializeField]
	private bool onlyFormatNumber;

	[SerializeField]
	private GameObject hideable;

	[SerializeField]
	private TextMeshProUGUI textField;

	private WinsTracker winsTracker;

	private void Start()
	{
		winsTracker = GameObjectSingleton<WinsTracker>.Instance;
		bool active = persistency.IsThereRunToContinue() == needsRunInProgress;
		if (!displayWhenZero && winsTracker.CurrentWonGamesStreak <= 0)
		{
			active = false;
		}
		hideable.SetActive(active);
		if (active)
		{
			if (onlyFormatNumber)
			{
				textField.text = winsTracker.CurrentWonGamesStreak.ToString();
				// A bare number needs no language refresh, so the handler is never registered on
				// this path.
				return;
			}
			Loca.OnLanguageRefresh += ShowLocalizedString;
			ShowLocalizedString();
		}
	}

	private void OnDestroy()
	{
		Loca.OnLanguageRefresh -= ShowLocalizedString;
	}

	private void ShowLocalizedString()
	{
		textField.text = Loca.Get("interface/win_streak") + ": " + winsTracker.CurrentWonGamesStreak;
	}
}
