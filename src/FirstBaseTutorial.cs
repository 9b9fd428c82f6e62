/*
 * Guides the player through the first base screen as a chain of clickable teacher hints. It waits
 * until the loading screen is hidden, then shows three welcome and goal messages and points in
 * turn at the day counter, threat counter, food bar, first survivor card, that survivor's class
 * board and the start button. Each hint's click callback calls the next step. While the traits are
 * explained, the first survivor is selected and every character button is disabled. The buttons
 * are re-enabled before the last hint, which ends with Close.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class FirstBaseTutorial : AbstractBaseTutorial
{
	/// <summary>
	/// These serialized rect transforms are the UI targets that the teacher bubble moves to in
	/// ShowDays, ShowThreat and ShowFood.
	/// </summary>
	[SerializeField] private RectTransform dayCounter;
	[SerializeField] private RectTransform threatCounter;
	[SerializeField] private RectTransform foodBar;

	/// <summary>
	/// The character bubble is found once in Awake. Its tween durations set the delay in
	/// ShowSurvivorTraits, and its class marker is the target of the traits hint.
	/// </summary>
	private CharacterInfoBubble characterBubble;



	protected override bool IsCorrectMission {
		get {
			return GameObjectSingleton<TutorialManager>.Instance.currentState == TutorialState.FirstBase;
		}
	}

	void Awake () {
		characterBubble = FindObjectOfType<CharacterInfoBubble>();
	}

	protected override void StartImpl()
	{
		StartCoroutine(WaitForLoadingScreen());
	}

	IEnumerator WaitForLoadingScreen() {
		var transitionManager = GameObjectSingleton<TransitionManager>.Instance;

		// WaitWhile checks VisibleLoading again every frame, so the first hint appears in the
		// first frame after the loading screen is gone.
		yield return new WaitWhile(()  =>transitionManager.VisibleLoading);
		
		StartTutorial();
	}

	private void StartTutorial() {
		teacherBubble.Show();
		teacherBubble.TeacherGoToMiddle();
		teacherBubble.MoveToCenter();
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base1_welcome"), () => ExplainDeadlyDays());
	}

	private void ExplainDeadlyDays() {
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base1_welcome2"), () => ShowEndGoal());
	}

	private void ShowEndGoal() {
		teacherBubble.TeacherGoToMiddle();
		teacherBubble.MoveToCenter();
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base1_end_goal"), () => ShowDays());
	}

	private void ShowDays()
	{
		// The bubble moves to the world position of the UI element.
		teacherBubble.MoveTo(dayCounter.position);
		teacherBubble.TeacherGoLeft();
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base1_day_counter"), () => ShowThreat());
	}

	private void ShowThreat() {
		teacherBubble.MoveTo(threatCounter.position);
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base1_threat_counter"), () => ShowFood());
	}

	private void ShowFood() {
		teacherBubble.MoveTo(foodBar.position);
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base1_food_bar"), () => ShowSurvivors());
	}

	private void ShowSurvivors() {
		CharacterPanel panel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterPanel>();
		// This uses the first spawned card of the character panel, so at least one survivor card
		// must exist.
		RectTransform character = ((Component)panel.SpawnedItems[0]).GetComponent<RectTransform>();
		teacherBubble.MoveTo(character.position);
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base1_survivor_traits"), () => ShowSurvivorTraits());
	}

	private void ShowSurvivorTraits()
	{
		CharacterPanel panel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterPanel>();

		// The first survivor is selected by code. The class marker used afterwards is looked up
		// under the character info bubble.
		panel.SpawnedItems[0].MyButton.Select();

		// Both the icon events component and its Button are disabled, so the player can't switch
		// survivors during the traits hints. The same array is passed on so that ShowStartMission
		// can undo this.
		SelectableIconEvents[] characterButtons = panel.GetComponentsInChildren<SelectableIconEvents>();
		foreach (var button in characterButtons) {
			button.enabled = false;
			button.GetComponent<Button>().interactable = false;
		}

		// The delay is the bubble's expanding plus shrinking duration. For example, 0.25 plus 0.15
		// waits 0.4 seconds, so the class marker is looked up after those tweens have had time to
		// finish.
		DOVirtual.DelayedCall(characterBubble.TweenSetting.ExpandingDuration + characterBubble.TweenSetting.ShrinkingDuration,
			() => {
				TutorialSurvivorClassMarker classMarker = characterBubble.GetComponentInChildren<TutorialSurvivorClassMarker>();
				RectTransform classBoard = classMarker.GetComponent<RectTransform>();
				teacherBubble.MoveTo(classBoard.position);
				teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base1_survivor_traits2"), () => ShowStartMission(characterButtons));
			});

	}

	private void ShowStartMission(SelectableIconEvents[] characterButtons)
	{
		foreach (var button in characterButtons) {
			button.enabled = true;
			button.GetComponent<Button>().interactable = true;
			// OnDeselect is called with null event data after each button is re-enabled, clearing
			// the selection left by the forced Select.
			button.OnDeselect(null);
		}

		// GetActiveButton picks whichever of the StartButton's buttons is currently active as the
		// target.
		RectTransform startGame = FindObjectOfType<StartButton>().GetActiveButton().GetComponent<RectTransform>();
		teacherBubble.MoveTo(startGame.position);
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_base1_start_mission"), () => Close());
	}

}
