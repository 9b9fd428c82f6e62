/*
 * Resets an EnergyType when loaded and on each wave start: normally through ClearEnergy, which
 * empties it or fills it for assets set to start full, and with ResetFull set by topping it up to
 * max.
 */
using UnityEngine;

public class EnergyResetter : MonoBehaviour
{
    [SerializeField] private EnergyType energyType;

    private RAGameManager manager;
    private bool _resetFull;

    public bool ResetFull { get => _resetFull; set => _resetFull = value; }

    private void Awake()
    {
        energyType.ClearEnergy();
        manager = RAGameManager.FindInstance();
        if (manager != null)
        {
            manager.WaveStarted += ResetEnergy;
        }
    }

    private void OnDestroy()
    {
        if (manager != null)
            manager.WaveStarted -= ResetEnergy;
    }

    private void ResetEnergy(int waveNum)
    {
        if (!ResetFull)
        {
            energyType.ClearEnergy();
        }
        else
        {
            // AddTokens clamps at MaxAmount, so adding MaxAmount always fills the pool.
            energyType.AddTokens(energyType.MaxAmount);
        }
    }

   
}
