/*
 * The mission becomes available only on waves whose number is a multiple of intervall, such as 3,
 * 6 and 9 for an intervall of 3.
 */
using UnityEngine;

public class OnlyAtDayIntervalls : AbstractAvailabilityChecker {
	[SerializeField]
	private int intervall;
	public override bool IsAvailable => RAGameManager.FindInstance().WaveInfo.WaveNumber % intervall == 0;
}
