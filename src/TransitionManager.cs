/*
 * Runs an animated loading screen around asynchronous work. Callers register actions, and each
 * action receives a completion callback. The first registration opens the screen, and coroutines
 * then wait for animation events (forwarded to the three Finished methods) to clear waiting flags.
 * If one is cached, a loading-bubble callback runs before the actions start. When the last action
 * reports completion and two 0.1 s delays pass with none left, the screen closes, fires
 * OnReadyToHide and re-enables pausing. Pausing stays disabled for that whole span, and the
 * animator switches to unscaled time while paused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;

public class TransitionManager : GameObjectSingleton<TransitionManager>
{
	public event Action OnReadyToHide;
	
	[SerializeField] private Animator animator;

	[SerializeField] private float bubbleClosedTime;
	[SerializeField] private float minStandardLoadTime;
	[SerializeField] private float minBubbleFocusTime;
	
	private readonly int visibleAnimatorId = Animator.StringToHash("visibility");
	private readonly int noLoadingAnimatorId = Animator.StringToHash("hideloading");
	
	/// <summary>
	/// Holds the actions that have not yet reported completion; the screen closes only once this
	/// set is empty. Registering the same delegate twice keeps a single entry.
	/// </summary>
	private HashSet<Action<Action>> registeredActions = new HashSet<Action<Action>>();
	
	private float bubbleOpenedTimestamp;
	
	public bool VisibleLoading { get; set; }
	private bool waitingForFullyVisible;
	private bool waitingForReadyToLoad;
	private bool waitingForBubbleToHide;
	
	private Action cachedLoadingBubbleCallback;
	private Action cachedLoadingBubbleFinishedCallback;
	private bool usingLoadingBubble;
	
	private PauseManager pauseManager;

	private Tween checkForRemainingActionsTween;
	
	void Start()
	{
		pauseManager = GameObjectSingleton<PauseManager>.Instance;
		pauseManager.OnPauseStateChanged += OnPauseStateChanged;

		OnPauseStateChanged(pauseManager.Paused);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if (pauseManager != null)
		{
			pauseManager.OnPauseStateChanged -= OnPauseStateChanged;
		}
	}

	private void OnPauseStateChanged(bool paused)
	{
		// Unscaled time keeps the transition animating while paused, when the scaled clock may be
		// stopped.
		animator.updateMode = paused ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
	}

	public void SetLoadingBubble(Action initCallback, Action finishedCallback = null)
	{
		cachedLoadingBubbleCallback = initCallback;
		cachedLoadingBubbleFinishedCallback = finishedCallback;
		// Passing a null init callback turns bubble mode off; closeLoadingScreen resets it this
		// way when it finishes.
		usingLoadingBubble = cachedLoadingBubbleCallback != null;
	}

	public void SetPermanaentBubble(Action everythingHiddenCallback, Action finishedCallback)
	{
		StartCoroutine(SetPermanaentBubbleRoutine(everythingHiddenCallback, finishedCallback));
	}

	/// <summary>
	/// Opens the screen and waits for ScreenFinishedHiding. It then runs the callback halfway
	/// through bubbleClosedTime while everything is covered. After that it shows the bubble with
	/// the loading indicator hidden and waits for BubbleFinishedShowing. This path never goes
	/// through closeLoadingScreen.
	/// </summary>
	private IEnumerator SetPermanaentBubbleRoutine(Action everythingHiddenCallback, Action finishedCallback)
	{
		openLoadingScreen();

		yield return new WaitUntil(() => !waitingForFullyVisible);
		yield return new WaitForSecondsRealtime(bubbleClosedTime / 2);
		if (everythingHiddenCallback != null)
		{
			everythingHiddenCallback();
		}
		yield return new WaitForSecondsRealtime(bubbleClosedTime / 2);
		waitingForReadyToLoad = true;
			
		if (animator != null)
		{
			animator.SetBool(noLoadingAnimatorId, true);
		}
		if (animator != null)
		{
			animator.SetInteger(visibleAnimatorId, 1);
		}
		
		yield return new WaitUntil(() => !waitingForReadyToLoad);
			
		VisibleLoading = false;
		
		if (finishedCallback != null)
		{
			finishedCallback();
		}
	}

	public void RegisterActionForLoadingScreen(Action<Action> action)
	{
		RegisterMultipleActionsForLoadingScreen(new Action<Action>[]{ action });
	}

	public void RegisterMultipleActionsForLoadingScreen(Action<Action>[] actions)
	{
		StartCoroutine(register(actions));
	}

	private IEnumerator register(Action<Action>[] actions)
	{
		GameObjectSingleton<PauseManager>.Instance.DisabledPausing = true;
		
		// Sampled once at the start, so the rest of this run follows the mode that was set when
		// registration began.
		bool hasLoadingCallback = cachedLoadingBubbleCallback != null;

		// Only the first registration opens the screen; later ones arriving while actions are
		// pending, or while it is still opening, share the same screen.
		if (registeredActions.Count <= 0 && !waitingForFullyVisible)
		{
			openLoadingScreen();
		}
		
		EventSystem.current.SetSelectedGameObject(null);
		
		yield return new WaitUntil(() => !waitingForFullyVisible);
		
		if (hasLoadingCallback)
		{
			yield return new WaitForSecondsRealtime(bubbleClosedTime / 2);
			
			GameObjectSingleton<PauseManager>.Instance.SetPaused(false);
			
			VisibleLoading = false;

			cachedLoadingBubbleCallback();
			
			yield return new WaitForSecondsRealtime(bubbleClosedTime / 2);
			waitingForReadyToLoad = true;
			
			if (animator != null)
			{
				animator.SetInteger(visibleAnimatorId, 1);
			}
			
			yield return new WaitUntil(() => !waitingForReadyToLoad);
			
			// Marks when the bubble finished showing; closeLoadingScreen measures
			// minBubbleFocusTime from here.
			bubbleOpenedTimestamp = Time.time;
		}
		
		if (!hasLoadingCallback && registeredActions.Count <= 0)
		{
			// Without a bubble, the first batch keeps the screen up for at least
			// minStandardLoadTime, even if its actions finish instantly.
			yield return new WaitForSecondsRealtime(minStandardLoadTime);
		}
		
		foreach (Action<Action> action in actions)
		{
			registeredActions.Add(action);
			
			// Completing removes the action after 0.1 s and then restarts one shared 0.1 s check.
			// Several completions close together therefore produce a single close attempt. Because
			// the loop finishes within the frame, an action that completes immediately is removed
			// only after the rest of the batch has been added.
			action(() =>
			{
				DOVirtual.DelayedCall(0.1f, () =>
				{
					registeredActions.Remove(action);
					
					checkForRemainingActionsTween?.Kill();
					checkForRemainingActionsTween = DOVirtual.DelayedCall(0.1f, () =>
					{
						if (registeredActions.Count <= 0)
						{
							StartCoroutine(closeLoadingScreen());
						}
					});
				}); 
			});
		}
	}

	private void openLoadingScreen()
	{
		if (animator != null)
		{
			animator.SetInteger(visibleAnimatorId, 0);
		}
		
		waitingForFullyVisible = true;
		VisibleLoading = true;
	}

	private IEnumerator closeLoadingScreen()
	{
		if (usingLoadingBubble)
		{
			//bubble has some minimal time it has to be out. 
			//This is pretty important for countless reasons
			//We dont know how long has it been since it opened, so we need to check it
			float elapsedTime = Time.time - bubbleOpenedTimestamp;
			// For example, with minBubbleFocusTime 2 and the bubble opened 0.5 s ago, this waits
			// 1.5 s; a negative result skips the wait.
			float timeToWait = minBubbleFocusTime - elapsedTime;
			if (timeToWait > 0.0f)
			{
				yield return new WaitForSeconds(timeToWait);
			}
			
			//to avoid having to double wait on frames
			yield return null;

			waitingForBubbleToHide = true;
			
			if (animator != null)
			{
				animator.SetInteger(visibleAnimatorId, 0);
			}
			
			yield return new WaitUntil(() => !waitingForBubbleToHide);

			yield return new WaitForSeconds(bubbleClosedTime / 2);

			if (cachedLoadingBubbleFinishedCallback != null)
			{
				cachedLoadingBubbleFinishedCallback();
			}
		}
		else if (cachedLoadingBubbleFinishedCallback != null)
		{
			cachedLoadingBubbleFinishedCallback();
		}
	
		if (OnReadyToHide != null)
		{
			OnReadyToHide();
		}

		// In bubble mode, the other half of bubbleClosedTime passes after OnReadyToHide before the
		// final hide.
		if (usingLoadingBubble)
		{
			yield return new WaitForSeconds(bubbleClosedTime / 2);
		}

		if (animator != null)
		{
			animator.SetBool(noLoadingAnimatorId, false);
		}

		if (animator != null)
		{
			// The visibility parameter takes 0 in openLoadingScreen and when hiding the bubble, 1
			// when showing the bubble, and 2 only here, at the end.
			animator.SetInteger(visibleAnimatorId, 2);
		}

		SetLoadingBubble(null);
		VisibleLoading = false;
		
		// Ends the span started in register, during which pausing was disabled.
		GameObjectSingleton<PauseManager>.Instance.DisabledPausing = false;
	}

	/// <summary>
	/// Called from animation events; each of these three methods clears one flag that a coroutine
	/// is polling with WaitUntil.
	/// </summary>
	public void ScreenFinishedHiding()
	{
		waitingForFullyVisible = false;
	}

	public void BubbleFinishedShowing()
	{
		waitingForReadyToLoad = false;
	}

	public void BubbleFinishedHiding()
	{
		waitingForBubbleToHide = false;
	}
}
