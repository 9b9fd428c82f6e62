/*
 * Kills the unit on this object lifeTime seconds after each enable, unless it is already fully
 * damaged; disabling cancels the pending timer.
 */
using DG.Tweening;
using UnityEngine;

public class DieAfterDuration : MonoBehaviour
{
	[SerializeField]
	private float lifeTime;
	private StupidUnit unit;
	private Tween lifeTween;

	void OnEnable()
	{
		unit = GetComponent<StupidUnit>();
		lifeTween?.Kill();
		lifeTween = DOVirtual.DelayedCall(lifeTime, ()=>
		{
			TryKill();
		}, false);
	}

	void OnDisable()
	{
		lifeTween?.Kill();
	}

	private void TryKill()
	{
		if (unit.IsCompletelyDamaged == false)
		{
			// Twice the current health makes this hit lethal.
			unit.DealDamage(new Damage
			{
				damage = unit.CurrentHealth * 2f
			});
		}
	}
}
