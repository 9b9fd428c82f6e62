/*
 * Shows this game object while a wave runs and hides it when the wave is won or the game ends,
 * driven by game manager events subscribed in Start.
 */
using UnityEngine;

public class ActivatedOnlyDuringDay : MonoBehaviour
{

    [SerializeField] bool startDeactivated = true;

    private RAGameManager gameManager;

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += WaveStarted;
        gameManager.WaveWon += WaveWon;
        gameManager.GameFinished += GameFinished;

        // The subscriptions live on the manager, so events still reach this component after its
        // object is deactivated here.
        if(startDeactivated) {
            SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the manager from calling handlers on a destroyed object.
        if(gameManager != null) {
            gameManager.WaveStarted -= WaveStarted;
            gameManager.WaveWon -= WaveWon;
            gameManager.GameFinished -= GameFinished;
        }
    }

    private void WaveStarted(int wave)
    {
        SetActive(true);
    }

    private void WaveWon(int wave)
    {
        SetActive(false);
    }

    private void GameFinished(bool win)
    {
        SetActive(false);
    }

    private void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

}
