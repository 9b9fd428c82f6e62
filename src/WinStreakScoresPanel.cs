/// <summary>
/// Panel that asks each child leaderboard to display its score whenever it opens.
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
		LeaderboardUi[] componentsInChildren = GetComponentsInChildren<LeaderboardUi>();
		if (componentsInChildren != null)
		{
			LeaderboardUi[] array = componentsInChildren;
			foreach (LeaderboardUi leaderboardUi in array)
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
		// Closing also collapses the panel, with the same instant flag.
		SetPanelExpanded(expanded: false, instant);
	}

	public override void SelectItem(AbstractSelectableIcon item)
	{
	}
}
