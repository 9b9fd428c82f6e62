/// <summary>
/// A fading inventory panel whose content is its child leaderboards. Opening it asks every
/// LeaderboardUi beneath it to show scores for the current selection, and cancelling closes it.
/// Closing also collapses it with the same instant flag. Item population, selection and info
/// bubbles do nothing here.
/// </summary>
public class WinStreakScoresPanel : AbstractFadingInventoryPanel
{
	public override void GetInfoBubble()
	{
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public override void OpenPanel()
	{
		base.OpenPanel();
		LeaderboardUi[] leaderboards = GetComponentsInChildren<LeaderboardUi>();
		if (leaderboards != null)
		{
			foreach (LeaderboardUi leaderboardUi in leaderboards)
			{
				leaderboardUi.displayScoreForCurrentSelection();
			}
		}
	}

	public override void PopulateWithItems()
	{
	}

	public override void DisplayBubbleForHighlightedItem()
	{
	}

	public override void HandleCancelButton()
	{
		ClosePanel();
	}

	public override void ClosePanel(bool instant = false)
	{
		base.ClosePanel(instant);
		SetPanelExpanded(expanded: false, instant);
	}

	public override void SelectItem(AbstractSelectableIcon item)
	{
	}
}
