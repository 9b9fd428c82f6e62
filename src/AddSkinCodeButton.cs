/*
 * Acts as the encyclopedia grid entry that opens the code entry panel on select, and on highlight
 * points the panel's info bubble at this button with the add-skin description. Setup must run
 * first, because it finds the panel and enables selection.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class AddSkinCodeButton : AbstractSelectableIcon
{
    [SerializeField]
    [Header("Highlight")]
    private GameObject HighLightObject;
	private EncyclopediaPanel encyclopediaPanel;

	public void Setup()
	{
		encyclopediaPanel = FindObjectOfType<EncyclopediaPanel>();
		Selectable = true;
	}

	public override void Select()
	{
		HighLightObject.SetActive(true);
		encyclopediaPanel.InfoBubble.Hide();
		GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CodeEntryPanel>().ShowPanel();
	}
	
	public override void Highlight()
	{
		HighLightObject.SetActive(true);
		var bubble = encyclopediaPanel.InfoBubble as EncyclopediaInfoBubble;
		bubble.SetTarget(bubbleAnchorPoint.position);
		bubble.SetCachedShowAddSkinDescription();
	}
	
	public override void Deselect()
	{
		HighLightObject.SetActive(false);
		encyclopediaPanel.InfoBubble.Hide();
	}
}
