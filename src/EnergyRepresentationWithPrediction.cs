/*
 * Extends the energy bar with a cost preview for the currently selected usable. When that usable
 * spends this energy and is affordable, backgroundFill shows the current level and fill shows what
 * would remain after use. The preview cost is refreshed from UsableManager's ActiveUsableChanged
 * and UsableDeselected events, and token changes still redraw through the base class subscription.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EnergyRepresentationWithPrediction : EnergyRepresentation
{
    /// <summary>
    /// The serialized value only holds until the first selection event overwrites it.
    /// </summary>
    [SerializeField] private int usageCost;
    [SerializeField] protected Image backgroundFill;
    
    private UsableManager usableManager;

    protected override void Start()
    {
        base.Start();

        usableManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<UsableManager>();
        usableManager.ActiveUsableChanged += ActiveUsableChanged;
        usableManager.UsableDeselected += ActiveUsableChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (usableManager != null)
        {
            usableManager.ActiveUsableChanged -= ActiveUsableChanged;
            usableManager.UsableDeselected -= ActiveUsableChanged;
        }
    }

    private void ActiveUsableChanged()
    {
        // A selected usable that spends this energy sets the preview cost; any other selection or
        // a deselect clears it, redrawing only if a cost was showing.
        if(usableManager.CurrentActiveUsable != null && usableManager.CurrentActiveUsable.TokenType == energy)
        {
            usageCost = usableManager.CurrentActiveUsable.RequiredAmountOfTokens;
            updateEnergyAmount(energy, energy.AvailableTokens);
            return;
        }
        
        if(usageCost != 0)
        {
            usageCost = 0;
            updateEnergyAmount(energy, energy.AvailableTokens);
        }        
    }

    protected override void updateEnergyAmount(IUsageToken tokenType, int newEnergy)
    {
        var availableTokens = Energy.AvailableTokens;
        var maxAmount = Energy.MaxAmount;
        fill.DOKill();
        backgroundFill.DOKill();
        // Example: 60 of 100 with cost 20 shows background 0.6 and fill 0.4.
        if (availableTokens >= usageCost && usageCost > 0)
        {
            backgroundFill.DOFillAmount((float)availableTokens / maxAmount, 0.5f);
            var percentAfterUsage = (float)(availableTokens - usageCost) / maxAmount;
            fill.DOFillAmount(percentAfterUsage, 0.5f);
        }
        else
        {
            // When the cost is unaffordable or zero, the background hides over 0.25 seconds and
            // fill shows the plain level.
            backgroundFill.DOFillAmount(0, 0.25f);
            var percent = (float)availableTokens / maxAmount;
            fill.DOFillAmount(percent, 0.5f);
        }
        
        if (amountText != null)
        {
            amountText.text = availableTokens.ToString();
        }
    }
}
