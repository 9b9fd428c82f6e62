/*
 * A hover-only icon that sends its localized heading and description to the scene's standard
 * description bubble. The texts are re-resolved whenever the language refreshes.
 */
using UnityEngine;

public sealed class StandardDescriptionButton : AbstractSelectableIcon
{
	StandardDescriptionInfoBubble bubble;
	[SerializeField] string heading;
	[SerializeField] string description;
	[SerializeField] RectTransform pivot;

	string cachedDescription;
	string cachedHeading;

	protected override void Awake()
	{
		base.Awake();

		bubble = GameObject.FindObjectOfType<StandardDescriptionInfoBubble>();

		// Subscribes and then fills the cache once right away, so a highlight before any language
		// refresh still has text.
		Loca.OnLanguageRefresh += LocaOnOnLanguageRefresh;
		LocaOnOnLanguageRefresh();
	}

	void LocaOnOnLanguageRefresh()
	{
		cachedHeading = Loca.Get(heading);
		cachedDescription = Loca.Get(description);
	}

	void OnDestroy()
	{
		Loca.OnLanguageRefresh -= LocaOnOnLanguageRefresh;
	}

	/// <summary>
	/// Selecting does nothing; the bubble is driven only by Highlight and Deselect.
	/// </summary>
	public override void Select()
	{}

	public override void Highlight()
	{
		bubble.SetTarget(pivot.position);
		bubble.SetCachedText(cachedHeading, cachedDescription);
	}

	public override void Deselect()
	{
		bubble.Hide();
	}
}
