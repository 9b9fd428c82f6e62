/*
 * Plays the cricket loop from startup and after every won wave, and stops it when a wave starts.
 */
using UnityEngine;

public class CricketSoundManager : MonoBehaviour {

	RAGameManager gameManager;
	[SerializeField] private float musicVolume = 0.2f;

	private AudioSource cricketsAudioSource;

    void Start() {
		cricketsAudioSource = GetComponent<AudioSource>();
		gameManager = RAGameManager.FindInstance();
		AddCrickets(0);
        gameManager.WaveStarted += RemoveCrickets;
        gameManager.WaveWon += AddCrickets;
    }

    private void OnDestroy() {
        if (gameManager != null) {
            gameManager.WaveStarted -= RemoveCrickets;
            gameManager.WaveWon -= AddCrickets;
        }
    }
    

    private void AddCrickets(int wave) {
		// Crickets play at half the music volume, for example 0.1 with the default 0.2; the wave
		// number is unused.
		cricketsAudioSource.volume = musicVolume * 0.5f;
		cricketsAudioSource.Play();
	}

	private void RemoveCrickets(int wave) {
		cricketsAudioSource.Stop();
	}
}
