/*
 * Shows the overlay while the given energy is below its max. SetEnergy needs a non-null energy,
 * subscribes to it and applies the current state at once.
 */
using UnityEngine;

public class PowerNotAvailableOverlay : MonoBehaviour
{
    [SerializeField] private GameObject overlay;

    private EnergyType energy;

    public void SetEnergy(EnergyType _energy)
    {
        energy = _energy;
        energy.AvailableTokensChanged += AvailableTokensChanged;
        AvailableTokensChanged(energy, energy.AvailableTokens);
    }

    void OnDestroy()
    {
        if (energy != null)
        {
            energy.AvailableTokensChanged -= AvailableTokensChanged;
        }
    }

    private void AvailableTokensChanged(IUsageToken token, int amount)
    {
        overlay.SetActive(energy.AvailableTokens < energy.MaxAmount);
    }
}
