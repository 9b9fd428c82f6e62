/*
 * Poisons its character while the component is enabled. Enabling starts a coroutine that deals
 * poison damage every interval. The poison ends when the character is healed, when the wave is
 * won, or at once if a game manager reports no running wave. Ending it disables the component,
 * which hides the particles and drops the event subscriptions.
 */
using System.Collections;
using UnityEngine;

public class Poisonable : MonoBehaviour
{
	CharacterStats charStats;

	IDamageDealer damageDealer;
	
	float damagePerSecond;

	Coroutine damageRoutine;

	RAGameManager gameManager;
	float interval;

	float lastHealth;

	CharacterBehaviour myCharacter;

	[Header("Poison")]
	[SerializeField]
	ParticleSystem poisonParticleSystem = default;

	void OnEnable()
	{
		poisonParticleSystem.gameObject.SetActive(true);
		poisonParticleSystem.Play();

		gameManager = RAGameManager.FindInstance();
		if (gameManager != null && !gameManager.WaveInfo.IsWaveRunning) {
			StopPoison();
			return;
		}
		
		myCharacter = GetComponent<CharacterBehaviour>();
		if (!myCharacter) {
			Destroy(this);
			return;
		}
		
		charStats = myCharacter.Character.Stats;
		charStats.HealthChanged += onHealthChanged;
		lastHealth = charStats.CurrentHealth;
		damageRoutine = StartCoroutine(DamageRoutine());
		
		if (gameManager != null) {
			gameManager.WaveWonBegin += OnWaveWonBegin;
		}
	}

	void OnWaveWonBegin(int obj)
	{
		StopPoison();
	}

	void OnDisable()
	{
		poisonParticleSystem.gameObject.SetActive(false);
		cleanupEvents();
	}
	
	void OnDestroy()
	{
		cleanupEvents();
	}

	void cleanupEvents()
	{
		if (charStats != null) {
			charStats.HealthChanged -= onHealthChanged;
		}

		if (gameManager != null) {
			gameManager.WaveWonBegin -= OnWaveWonBegin;
		}
	}

	void onHealthChanged(float old, float curr)
	{
		// lastHealth is taken just before each tick, so the tick's own damage never ends the
		// poison, while any rise above it, such as a heal, does.
		if (curr <= lastHealth) {
			return;
		}

		StopPoison();
	}

	public void StopPoison()
	{
		if (damageRoutine != null) {
			StopCoroutine(damageRoutine);
		}

		poisonParticleSystem.Stop();

		enabled = false;
	}

	IEnumerator DamageRoutine()
	{
		while (true) {
			lastHealth = charStats.CurrentHealth;
			// Each tick deals damagePerSecond times interval: 4 per second at a 0.5 second
			// interval gives 2 damage per tick.
			myCharacter.DealDamage(new Damage {damage = damagePerSecond * interval, dealer = damageDealer, damageType = DamageType.Poison});
			yield return new WaitForSeconds(interval);
		}
	}
}
