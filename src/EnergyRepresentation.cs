/*
 * Shows an EnergyType's fill ratio on an Image and its token count on an optional Text, redrawing
 * on every AvailableTokensChanged. SetEnergy drops the old energy's subscription before
 * subscribing to the new one and draws at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EnergyRepresentation : MonoBehaviour
{
    [SerializeField] protected Text amountText;
    [SerializeField] protected EnergyType energy;
    [SerializeField] protected Image fill;
    public EnergyType Energy => energy;

    protected virtual void Start()
    {
        SetEnergy(energy);
    }

    protected virtual void OnDestroy()
    {
        RemoveEnergy();
    }

    public void SetEnergy(EnergyType _energy)
    {
        RemoveEnergy();
        energy = _energy;
        if (energy != null)
        {
            Energy.AvailableTokensChanged += updateEnergyAmount;
            updateEnergyAmount(Energy, Energy.AvailableTokens);
        }
        
    }

    public void RemoveEnergy()
    {
        if (energy != null)
        {
            Energy.AvailableTokensChanged -= updateEnergyAmount;
        }
    }

    protected virtual void updateEnergyAmount(IUsageToken tokenType, int newEnergy)
    {
        var availableTokens = Energy.AvailableTokens;
        var maxAmount = Energy.MaxAmount;
        // A zero max gives an empty bar instead of dividing by zero; 30 of 120 gives 0.25.
        var percent = maxAmount == 0 ? 0: (float) availableTokens / maxAmount;
        // Killing the running fill tween keeps rapid changes from stacking animations.
        fill.DOKill();
        fill.DOFillAmount(percent, 0.5f);
        if (amountText != null)
        {
            amountText.text = availableTokens.ToString();
        }
    }
}
