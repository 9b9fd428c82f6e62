/*
 * Registers its destroyer with the scene's HealStrikeHealingLimiter while enabled and deregisters
 * it on disable. The limiter is looked up once and kept across re-enables.
 */
using UnityEngine;

public class HealStrike : MonoBehaviour
{
	[SerializeField] private DestroyAfterDuration destroyer;
	
	private HealStrikeHealingLimiter limiter;
	private void OnEnable()
	{
		if (limiter == null)
		{
			limiter = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<HealStrikeHealingLimiter>();
		}
		limiter.RegisterHealStrike(destroyer);
	}

	private void OnDisable()
	{
		if (limiter != null)
		{
			limiter.DeregisterHealStrike(destroyer);
		}
	}
}
