/*
 * Ties a category tab toggle to one category. SetCategory sets the icon, the toggle group and
 * new-entry tracking, and turning the toggle on asks the parent panel to show that category.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class EncyclopediaCategoryTab : MonoBehaviour
{
	[SerializeField]
	private Image imageField;

	private EncyclopediaPanel encyclopediaPanel;
	private EncyclopediaCategory category;

	public void SetCategory(EncyclopediaCategory _category, ToggleGroup toggleGroup)
	{
        category = _category;

		encyclopediaPanel = GetComponentInParent<EncyclopediaPanel>();
		imageField.sprite = category.CategoryIcon;
		imageField.SetNativeSize();

		GetComponent<Toggle>().group = toggleGroup;

        var bubble = GetComponent<NewEncyclopediaEntryBubble>();
        bubble.Categories.Add(category);
        bubble.FindNewEntries();
    }

	public void HandleToggle(bool on)
	{
		// Turning off is ignored, so only the newly chosen tab in the group reacts.
		if (!on) return;

		encyclopediaPanel?.SelectCategory(category);
	}
}
