/*
 * While enabled, refreshes a set number of energy slots each time the game manager signals danger
 * time. It then shows a bar feedback icon, marked as upgraded when the referenced item is
 * upgraded.
 */
using UnityEngine;

public class RefreshPowersOnNightfall : MonoBehaviour
{
    [SerializeField]
    private int slotsToRefresh;

    [SerializeField]
    private BaseItemDefinition feedbackItemRef;

    [SerializeField]
    private float feedbackDuration;

    private RAGameManager gameManager;

    public void SetSlotCount(int count)
    {
        slotsToRefresh = count;
    }

    private void OnEnable() 
    {
        gameManager = RAGameManager.FindInstance();
        // Subscribed on each enable and removed in OnDisable, so toggling the object does not
        // stack handlers.
        gameManager.DangerTimeStarted += OnNightTimeStarted;
    }
    private void OnDisable() 
    {
        if(gameManager != null)
        {
            gameManager.DangerTimeStarted -= OnNightTimeStarted;
        }
    }

    private void OnNightTimeStarted()
    {
        // slotsToRefresh can be changed at runtime through SetSlotCount before night falls.
        EnergyRefiller.FindAndRefreshSlots(slotsToRefresh, null);
        if(feedbackItemRef != null)
        {
            var manager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
            if(manager != null)
            {
                // The as-cast gives null if the placed feedback is not a BarItemFeedback; the
                // result is only used when the item is upgraded.
                var feedback = manager.PlaceBarFeedback(feedbackItemRef.Icon, feedbackDuration) as BarItemFeedback;
                if(feedbackItemRef.IsUpgraded)
                {
                    feedback.SetUpgradeIconActive(true);
                }
            }
        }
    }
}
