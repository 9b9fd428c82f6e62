/*
 * Heals its character by regenAmount every regenRate seconds, but only while a wave is running and
 * a game manager was found.
 */
using UnityEngine;

public class RegenerationManager : MonoBehaviour
{
	float lastRegenTime = 0;
	CharacterBehaviour myCharacter;
	[SerializeField]
	float regenAmount = 0;

	RAGameManager gameManager;

	[SerializeField]
	float regenRate = 0;

	public float RegenRate
	{
		get => regenRate;
		set => regenRate = value;
	}

	public float RegenAmount
	{
		get => regenAmount;
		set => regenAmount = value;
	}

	void OnEnable()
	{
		gameManager = RAGameManager.FindInstance();
		TryGetComponent(out myCharacter);
	}

	public void Heal(float amount)
	{
		myCharacter.Character.Stats.Heal(amount);
	}

	void Update()
	{
		if (gameManager == null)
			return;

		if (!gameManager.WaveInfo.IsWaveRunning)
			return;

		// With regenRate 2 and regenAmount 5, this passes once every two seconds and heals 5; an
		// amount of zero or less turns regeneration off.
		if (lastRegenTime + regenRate > Time.time || regenAmount <= 0f) {
			return;
		}

		Heal(regenAmount);
		lastRegenTime = Time.time;
	}
}
