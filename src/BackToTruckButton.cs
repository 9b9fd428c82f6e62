/*
 * Shows a speech-bubble button that lets the player start the truck's engine. The button hides on
 * every wave won, wave start and game end, and reappears after a delay when a wave starts, unless
 * the final wave is active or ForceDisabled is set. With showCooldown it appears at once and
 * counts the cooldown down before it becomes pressable; without it, it appears only once the
 * cooldown has run out. Presses go to BackToTruckManager, and that manager's OnButtonPressed and
 * OnEngineStartedStarting events disable the button and drive the engine-start countdown. Every
 * pending tween is kept so HideButton can cancel reveals that are still scheduled.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BackToTruckButton : MonoBehaviour
{
	[SerializeField]
	private MissionSelectionManager missionManager;
	[SerializeField]
	private Button button;
	[SerializeField]
	private CanvasGroup canvasGroup;
	[SerializeField]
	private TextMeshProUGUI displayText;
	[SerializeField]
	private Image bubbleBackground;
	[SerializeField]
	private Image tailBackground;
	[SerializeField]
	private bool changeableColors;
	[SerializeField]
	private bool showCooldown;
	[ShowIf("changeableColors", true)]
	[SerializeField]
	private Color whiteColor;
	[SerializeField, ShowIf("changeableColors", true)]
	private Color blackColor;
	[SerializeField]
	private GameObject controllerGlyph;

	/// <summary>
	/// Pending delayed calls and scale tweens; HideButton kills and clears them so a reveal
	/// scheduled before the button was hidden cannot reopen it.
	/// </summary>
	private List<Tween> activeTweens = new List<Tween>();
	private RAGameManager gameManager;
	private BackToTruckManager backToTruckManager;
	private FinalWaveController finalWaveController;
	private Vector3 initialScale;
	private Transform myTransform;
	private bool pressable;

	/// <summary>
	/// Setting this also toggles the CanvasGroup's interactable and blocksRaycasts, so a button
	/// that is visible but not pressable ignores clicks.
	/// </summary>
	private bool Pressable
	{
		get { return pressable; }
		set
		{
			pressable = value;

			if (canvasGroup != null)
			{
				canvasGroup.interactable = pressable;
				canvasGroup.blocksRaycasts = pressable;
			}
		}
	}

	/// <summary>
	/// When true, SetupButton's delayed callback skips showing the button; nothing in this class
	/// sets it back to false.
	/// </summary>
	public bool ForceDisabled { get; set; }

	private void Start()
	{
		myTransform = transform;
		finalWaveController = GameObjectSingleton<FinalWaveController>.Instance;
		// Captured before HideButton zeroes the scale, so showButton has a size to grow back to.
		initialScale = transform.localScale;
		gameManager = RAGameManager.FindInstance();
		gameManager.WaveWon += OnWaveWon;
		gameManager.WaveStarted += OnWaveStarted;
		gameManager.GameFinished += OnGameFinished;
		backToTruckManager = GameObjectSingleton<BackToTruckManager>.Instance;
		backToTruckManager.OnEngineStartedStarting += EngineStartingUp;
		backToTruckManager.OnButtonPressed += HandlePressFromOthers;
		HideButton();
	}

	private void OnDestroy()
	{
		if (gameManager != null)
		{
			gameManager.WaveWon -= OnWaveWon;
			gameManager.WaveStarted -= OnWaveStarted;
			gameManager.GameFinished -= OnGameFinished;
		}

		if (backToTruckManager != null)
		{
			backToTruckManager.OnEngineStartedStarting -= EngineStartingUp;
			backToTruckManager.OnButtonPressed -= HandlePressFromOthers;
		}
	}

	private void OnWaveWon(int wave)
	{
		HideButton();
	}

	private void OnGameFinished(bool win)
	{
		HideButton();
	}

	public void ForceRefresh()
	{
		HideButton();
		// Same reveal path as a wave start, but with a half-second delay instead of three seconds.
		SetupButton(0.5f);
	}

	private void OnWaveStarted(int wave)
	{
		HideButton();

		// During the tutorial the button is disabled for the wave, so the delayed callback below
		// never shows it.
		if (GameObjectSingleton<TutorialManager>.Instance.Active)
		{
			ForceDisabled = true;
		}

		SetupButton(3f);
	}

	/// <summary>
	/// Without showCooldown the button waits showDelay and then the remaining cooldown, e.g. a
	/// delay of 3 and 5 seconds of cooldown makes it appear 8 seconds after the wave starts,
	/// already pressable. Passing false keeps both delays on scaled game time.
	/// </summary>
	private void SetupButton(float showDelay)
	{
		var t = DOVirtual.DelayedCall(showDelay, () =>
		{
			if (!finalWaveController.FinalWaveActivated && !ForceDisabled)
			{
				if (showCooldown)
				{
					// Shown at once, but Pressable is still false from HideButton until
					// WaitForCooldown finishes.
					showButton();
					StartCoroutine(WaitForCooldown());
				}
				else
				{
					var tween = DOVirtual.DelayedCall(backToTruckManager.CooldownRemaining, () =>
					{

						Pressable = true;
						showButton();
					}, false);
					activeTweens.Add(tween);
				}
			}
		}, false);
		activeTweens.Add(t);
	}

	private System.Collections.IEnumerator WaitForCooldown()
	{
		if (controllerGlyph != null)
		{
			controllerGlyph.SetActive(false);
		}
		SetBubbleColor(false);

		var delay = new WaitForSeconds(0.2f);
		var formatter = Loca.Get("bus_engine_cooldown");

		// Polls every 0.2 seconds and rounds up, so 4.3 seconds remaining reads as 5; if the
		// cooldown is already over, the loop is skipped and the ready text appears immediately.
		while (backToTruckManager.CooldownRemaining > 0f)
		{
			var seconds = Mathf.CeilToInt(backToTruckManager.CooldownRemaining);
			if (displayText != null)
			{
				displayText.text = string.Format(formatter, seconds);
			}

			yield return delay;
		}

		backToTruckManager.StopCooldown();
		ShowReadyText();
	}

	private void ShowReadyText()
	{
		Pressable = true;
		if (displayText != null)
		{
			displayText.text = Loca.Get("start_bus_engine");
		}
		if (controllerGlyph != null)
		{
			controllerGlyph.SetActive(true);
		}
		SetBubbleColor(true);
	}

	/// <summary>
	/// Asks the manager to start the engine, darkens the bubble, counts EngineStartingTimeRemaining
	/// down the same way as the cooldown, then shows the waiting text; the button stays unpressable
	/// throughout.
	/// </summary>
	private System.Collections.IEnumerator EngineStartingRoutine()
	{
		backToTruckManager.TryStartEngine();
		SetBubbleColor(false);

		var delay = new WaitForSeconds(0.2f);

		while (backToTruckManager.EngineStartingTimeRemaining > 0f)
		{
			var seconds = Mathf.CeilToInt(backToTruckManager.EngineStartingTimeRemaining);
			if (displayText != null)
			{
				displayText.text = string.Format(Loca.Get("starting_bus_engine"), seconds);
			}

			yield return delay;
		}

		ShowWaitingForSurvivorsText();
	}

	private void ShowWaitingForSurvivorsText()
	{
		if (displayText != null)
		{
			displayText.text = Loca.Get("bus_waiting");
		}
	}

	private void HideButton()
	{
		foreach (var t in activeTweens)
		{
			if (t != null)
			{
				t.Kill();
			}
		}
		activeTweens.Clear();
		button.interactable = false;
		// Zero scale makes the next showButton tween grow from nothing.
		myTransform.localScale = Vector3.zero;
		Pressable = false;
		// Deactivating the object also stops any countdown coroutine running on this component.
		gameObject.SetActive(false);
	}

	private void showButton()
	{
		gameObject.SetActive(true);
		button.interactable = true;
		myTransform.localScale = Vector3.zero;
		activeTweens.Add(myTransform.DOScale(initialScale, 0.5f).SetEase(Ease.OutBounce));
	}

	/// <summary>
	/// true gives dark text on a white bubble; false inverts it for the cooldown and
	/// engine-starting states. Nothing changes unless changeableColors is set.
	/// </summary>
	private void SetBubbleColor(bool normal)
	{
		if (changeableColors)
		{
			if (displayText != null)
			{
				displayText.color = normal ? blackColor : whiteColor;
			}
			if (bubbleBackground != null)
			{
				bubbleBackground.color = normal ? whiteColor : blackColor;
			}
			if (tailBackground != null)
			{
				tailBackground.color = normal ? whiteColor : blackColor;
			}
		}
	}

	/// <summary>
	/// Forwarded only while the button is pressable and active; HandlePressFromOthers, subscribed
	/// to the manager's OnButtonPressed, is what disables it afterwards.
	/// </summary>
	public void HandlePressFromSelf()
	{
		if (Pressable && gameObject.activeInHierarchy)
		{
			backToTruckManager.ButtonWasPressed();
		}
	}

	public void HandlePressFromOthers()
	{
		Pressable = false;
	}

	/// <summary>
	/// Without showCooldown only the glyph is hidden and the pressable state is left as it was.
	/// </summary>
	private void EngineStartingUp()
	{
		if (controllerGlyph != null)
		{
			controllerGlyph.SetActive(false);
		}

		if (!showCooldown)
		{
			return;
		}

		Pressable = false;
		StartCoroutine(EngineStartingRoutine());
	}
}
