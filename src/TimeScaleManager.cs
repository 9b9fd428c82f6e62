/*
 * Combines slow-motion requests from any number of requesters into one global time scale. Each
 * requester stores a factor clamped to 0..1, and the smallest stored factor multiplies the time
 * scale and fixed step that were captured in Awake. Recalculation is skipped while the pause
 * manager reports paused, and runs again when pausing ends, so the pause logic keeps control of
 * Time.timeScale in the meantime.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeScaleManager : GameObjectSingleton<TimeScaleManager>
{
	private Dictionary<object, float> requests = new Dictionary<object, float>();
	
	private PauseManager pauseManager;
	
	private float startingTimescale;
	private float startingFixedDeltaTime;
	
	public void Awake()
	{
		startingTimescale = Time.timeScale;
		startingFixedDeltaTime = Time.fixedDeltaTime;
		
		pauseManager = GameObjectSingleton<PauseManager>.Instance;
		pauseManager.OnPauseStateChanged += OnPauseStateChanged;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if (pauseManager != null)
		{
			pauseManager.OnPauseStateChanged -= OnPauseStateChanged;
		}
	}
	
	public void RemoveTimeScaleRequest(object requester)
	{
		if (requests.ContainsKey(requester))
		{
			requests.Remove(requester);
		}
		
		CheckRequests();
	}
	
	public void SetTimeScaleRequest(object requester, float value)
	{
		value = Mathf.Clamp01(value);
		
		float ignore = 0.0f;
		if (requests.TryGetValue(requester, out ignore))
		{
			requests[requester] = value;
		}
		else
		{
			requests.Add(requester, value);
		}

		CheckRequests();
	}
	
	private void CheckRequests()
	{
		if (pauseManager.Paused)
		{
			return;
		}
		
		float newValue = 1.0f;
		
		foreach (KeyValuePair<object, float> request in requests)
		{
			// Clamping to the range 0..request keeps a running minimum: requests of 0.5 and 0.8
			// give 0.5, and an empty dictionary leaves 1, which restores the starting values.
			newValue = Mathf.Clamp(newValue, 0.0f, request.Value);
		}
		
		Time.timeScale = startingTimescale * newValue;
		// Scaling the fixed step by the same factor keeps physics stepping at roughly the same
		// real-time rate while game time slows.
		Time.fixedDeltaTime = startingFixedDeltaTime * newValue;
	}
	
	private void OnPauseStateChanged(bool paused)
	{
		if (!paused)
		{
			CheckRequests();
		}
	}
}
