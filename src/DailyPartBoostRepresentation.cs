/*
 * Ties a UI toggle to the daily boost. For wave 1, TryActivateDailyBoost calls MakeBoostAvailable
 * only when CheckBoostAvailability passes and the toggle is on, which stamps today and makes later
 * checks today fail. Start removes both this component and the toggle's GameObject right away.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyPartBoostRepresentation : MonoBehaviour
{
    [SerializeField]
    private Toggle dailyBoostRepresentation;

    private RAGameManager gameManager;

    private void Start()
    {
        Destroy(this);
        Destroy(dailyBoostRepresentation.gameObject);
    }

    private void OnDestroy()
    {
        if (gameManager != null)
            gameManager.WaveStarted -= CheckForActivationOnStart;
    }

    private void CheckForActivationOnStart(int wave)
    {
        if (wave == 1)
        {
            TryActivateDailyBoost();
        }
    }

    public void TryActivateDailyBoost()
    {
        if (DailyPartBoost.CheckBoostAvailability())
        {
            if (dailyBoostRepresentation.isOn)
            {
                DailyPartBoost.MakeBoostAvailable();
            }
        }
    }
}
