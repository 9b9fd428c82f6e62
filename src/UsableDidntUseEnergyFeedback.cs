/*
 * When the usable reports a free use, this places a bar feedback with the item's icon for
 * feedbackShowTime and switches on its upgrade icon.
 */
using UnityEngine;

using Rewired;

public class UsableDidntUseEnergyFeedback : MonoBehaviour
{
	[SerializeField] private Usable usable;
	[SerializeField] private BaseItemDefinition itemRef;
	
	[SerializeField] private float feedbackShowTime;

	private ItemFeedbackManager ItemFeedbackManager;
	
	private int cachedTokenCount;
	
	private void OnEnable()
	{
		usable.OnUsedForFree += OnUsedForFree;
	}
	
	private void OnDisable()
	{
		if (usable != null)
		{
			usable.OnUsedForFree -= OnUsedForFree;
		}
	}
	
	private void OnUsedForFree(Usable _usable)
    {
		// The manager is looked up on the first free use and cached for later ones.
		if (ItemFeedbackManager == null)
		{
			ItemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
		}
		
	    (ItemFeedbackManager.PlaceBarFeedback(itemRef.Icon, feedbackShowTime) as BarItemFeedback).SetUpgradeIconActive(true);
	}
}
