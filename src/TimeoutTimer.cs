/*
 * Counts down from maxTime in one-second DOTween steps and raises OnTimerUpdated with every new
 * value. Starting again cancels the running countdown.
 */
using DG.Tweening;
using System;
using UnityEngine;

[Serializable]
public class TimeoutTimer
{
	[SerializeField] int maxTime = 10;
	int attemptTime;
	public int AttemptTime {
		get {
			return attemptTime;
		}
		private set {
			attemptTime = value;
			OnTimerUpdated?.Invoke(attemptTime);
		}
	}

	Tween currentRequest;

	public event Action<int> OnTimerUpdated;

	public void StartTimeoutRoutine()
	{
		// Killing the previous tween first keeps two countdowns from decrementing the same value.
		CancelTimeoutRoutine();
		AttemptTime = maxTime;

		Tick();
	}
	
	public void CancelTimeoutRoutine()
	{
		currentRequest?.Kill();
	}

	/// <summary>
	/// Each tick schedules the next one. Example: maxTime 10 reports 10 at start, then 9 down to 0
	/// one second apart, and stops after 0.
	/// </summary>
	void Tick()
	{
		currentRequest = DOVirtual.DelayedCall(1, () =>
		{
			AttemptTime -= 1;
			if(AttemptTime > 0)
			{
				Tick();
			}
		});
	}
}
