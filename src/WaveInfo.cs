using UnityEngine;

/// <summary>
/// WaveInfo provides an interface to access relevant information for the current wave instance.
/// </summary>
public class WaveInfo
{
	public int WaveNumber
	{
		get { return RunStateFactory.Instance.CurrentDay; }
		set { RunStateFactory.Instance.CurrentDay = value; }
	}
	public bool IsWaveRunning { get; private set; }

	public void Start()
	{
		IsWaveRunning = true;
	}

	public void Stop()
	{
		IsWaveRunning = false;
	}
}
