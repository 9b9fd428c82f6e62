/*
 * Stores a heading and an optional description, then writes them into the bubble's text fields
 * when the base bubble applies cached information.
 */
using TMPro;
using UnityEngine;


public class StandardDescriptionInfoBubble : AbstractInfoBubble {

	[SerializeField] TextMeshProUGUI headerField;
	[SerializeField] TextMeshProUGUI descriptionField;

	string cachedHeading;
	string cachedDescription;
	
	public void SetCachedText(string heading, string description = "")
	{
		cachedHeading = heading;
		cachedDescription = description;
	}

	public override void ApplyCachedInformation()
	{
		headerField.text = cachedHeading;
		descriptionField.text = cachedDescription;
		// An empty description, the parameter default, hides its field so only the heading shows.
		descriptionField.gameObject.SetActive(cachedDescription != "");
	}
}
