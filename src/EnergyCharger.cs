using UnityEngine;

/// <summary>
/// General class which can be used to increase the current amount of an EnergyType by a certain amount.
/// </summary>
public class EnergyCharger : MonoBehaviour
{
    [SerializeField] private EnergyType type;
    [SerializeField] private int amount;

    /// <summary>
    /// Increases the amount of the energy by the amount set in this behaviour.
    /// </summary>
    public void GiveEnergy()
    {
        type.AddTokens(amount);
    }
}
