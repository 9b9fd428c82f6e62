/*
 * Shows this object only when the upcoming wave, one after the wave just won, lies between
 * minWaveVisible and maxWaveVisible inclusive. It checks once at Start using the current wave
 * number, then again each time WaveWonBegin fires.
 */
using UnityEngine;

public class ShowElementInCertainWaves : MonoBehaviour
{
    private RAGameManager gameManager;
    [SerializeField]
    private int minWaveVisible;
    [SerializeField]
    private int maxWaveVisible;

    private void Start()
    {
        if (gameManager == null)
        {
            gameManager = RAGameManager.FindInstance();
        }

        if (gameManager == null)
        {
            return;
        }
        gameManager.WaveWonBegin += OnWaveWonBegin;

        OnWaveWonBegin(gameManager.WaveInfo.WaveNumber);
    }

    private void OnDestroy()
    {
        if (gameManager == null)
        {
            return;
        }
        gameManager.WaveWonBegin -= OnWaveWonBegin;
    }

    private void OnWaveWonBegin(int wonWave)
    {
        // For example, winning wave 2 with a range of 3 to 5 gives 3, so the object is shown.
        int waveNumer = wonWave + 1;
        if (waveNumer >= minWaveVisible && waveNumer <= maxWaveVisible)
        {
            this.gameObject.SetActive(true);
        }
        if (waveNumer < minWaveVisible || waveNumer > maxWaveVisible)
        {
            this.gameObject.SetActive(false);
        }
    }
}
