/*
 * Runs the tutorial mission in which the survivors are meant to be overrun. When the wave starts,
 * it sets the night timer to 0, removes the NeverTires buff that FirstDayTutorial adds, disables
 * the back-to-truck buttons and switches off the reviver. After the characters unload, two paused
 * hints run one after the other, and a coroutine then forces a night difficulty increase every
 * half second while the wave runs. BeginGameFinished is subscribed in Start and removed in
 * OnDestroy. Its handler records the tutorial as complete and shows a last hint, but only while
 * the tutorial is active and in the BusBreakdown state.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;


public class BusBreakdownTutorial : AbstractDayTutorial
{
	protected override bool IsCorrectMission
	{
		get { return GameObjectSingleton<TutorialManager>.Instance.currentState == TutorialState.BusBreakdown; }
	}

	protected override void Start()
	{
		base.Start();

		// The subscription is made after base.Start, so gameManager is expected to be set by then.
		gameManager.BeginGameFinished += OnGameFinished;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The null check avoids touching a game manager that is already gone during teardown.
		if (gameManager != null)
		{
			gameManager.BeginGameFinished -= OnGameFinished;
		}
	}

	protected override void WaveStartImpl()
	{
		// This uses a DOTween delayed call, so StartTutorial runs 0.4 seconds after the wave
		// starts and not in the same frame.
		DOVirtual.DelayedCall(0.4f, StartTutorial);
	}

	protected override void AllObjectivesCompleteImpl()
	{
	}

	protected override void CharactersUnloadedImpl()
	{
		DOVirtual.DelayedCall(1f, FirstHint);
	}

	private void StartTutorial()
	{
		// This passes 0 to the night timer, whereas FirstDayTutorial passes 3600 on its wave
		// start.
		gameManager.ChangeNightTimer(0f);

		// The buff is removed using the TutorialManager instance as its source, the same source
		// FirstDayTutorial uses when it adds NeverTires, so the two calls match.
		foreach (CharacterBehaviour character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
		{
			character.BuffAccounting.RemoveBuff(GameObjectSingleton<TutorialManager>.Instance, BuffID.NeverTires);
		}

		// Passing true also finds inactive children, so buttons that are hidden now stay disabled
		// if they appear later.
		var backToTruckButtons =
			GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>()
				.GetComponentsInChildren<BackToTruckButton>(true);
		foreach (var backToTruckButton in backToTruckButtons)
			backToTruckButton.ForceDisabled = true;

		// This expects exactly one Reviver to be found. It is marked as already used this wave,
		// its wave is ended with 0, and it is deactivated, so it takes no part in this mission.
		Reviver reviver = FindObjectOfType<Reviver>();
		reviver.ResurectedInWave = true;
		reviver.EndWave(0);
		reviver.IsActive = false;
	}

	private void FirstHint()
	{
		// The pause is requested with this component as the requester. FinishStartingHints calls
		// CloseHintAndResumeGame once both hints have been clicked.
		GameObjectSingleton<PauseManager>.Instance.RequestPause(this);

		var zoomToBase = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ZoomToBase>();
		var cooldownMarker = truck.GetComponentInChildren<TruckCooldownMarker>();
		// The camera locks onto the truck's cooldown marker while the first hint is shown.
		zoomToBase.ZoomToAndLock(cooldownMarker.transform);

		teacherBubble.Show();
		teacherBubble.TeacherGoLeft();
		teacherBubble.MoveToCenter();
		// Each hint's click callback shows the next one, so the order is FirstHint, then
		// SecondHint, then FinishStartingHints.
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_end_breakdown"), () => SecondHint());
	}

	private void SecondHint()
	{
		teacherBubble.TeacherGoToMiddle();
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_end_breakdown_2"), () => FinishStartingHints());
	}

	private void FinishStartingHints() {
		
		CloseHintAndResumeGame();

		// The coroutine starts only after the game has resumed, so the forced increases happen
		// during play.
		StartCoroutine(IncreaseDificulty());

	}

	/// <summary>
	/// IsWaveRunning is checked before each half-second wait, and an increase is forced after the
	/// wait even if the wave ended meanwhile. Over 3 seconds of running wave this gives about 6
	/// increases.
	/// </summary>
	private IEnumerator IncreaseDificulty() {
		while (gameManager.WaveInfo.IsWaveRunning) {
			yield return new WaitForSeconds(0.5f);
			gameManager.ForceNightDifficultyIncrease();
		}
	}

	private void OnGameFinished(bool win)
	{
		TutorialManager instance = GameObjectSingleton<TutorialManager>.Instance;
		// Both guards keep game-finish events from other missions or from a disabled tutorial from
		// ending this tutorial.
		if (!instance.Active)
		{
			return;
		}

		if (instance.currentState != TutorialState.BusBreakdown)
		{
			return;
		}

		// Completion is recorded before the final hint is shown, so it holds even if the hint is
		// never clicked.
		instance.SetTutorialAsComplete(false);
			
		// Show last hint
		GameObjectSingleton<PauseManager>.Instance.RequestPause(this);

		teacherBubble.Show();
		teacherBubble.TeacherGoToMiddle();
		teacherBubble.MoveToCenter();
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_end_survivors_died"), () =>
		{
			// Resuming and flagging the tutorial as finished both happen only when the player
			// clicks the last hint.
			CloseHintAndResumeGame();
			FlagTutorialAsFinished();
		});
	}
}
