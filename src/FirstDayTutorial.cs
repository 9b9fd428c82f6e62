/*
 * Runs the first-map tutorial. When the wave starts, it sets the night timer to 3600 and gives
 * each alive survivor the NeverTires buff. After the characters unload, it listens to two
 * objectives and shows a camera hint and then a movement hint. Completing the move objective shows
 * the looting hint, and completing the loot objective shows the objectives-panel hint; each
 * listener removes itself after firing. AirstrikeHint is public and shows at most once. When all
 * objectives are complete, the state moves to SecondBase and a back-to-bus hint flags the tutorial
 * as finished.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public sealed class FirstDayTutorial : AbstractDayTutorial
{
	/// <summary>
	/// The ProgressChanged events of these two objective definitions start the looting and
	/// objectives-panel hints.
	/// </summary>
	[SerializeField]
	private AbstractObjectiveDefinition moveToPositionObjective;

	[SerializeField]
	private AbstractObjectiveDefinition lootFirstHouseObjective;

	/// <summary>
	/// This flag is set the first time AirstrikeHint runs, so later calls return at once.
	/// </summary>
	private bool showedAirstrikeHint;

	protected override bool IsCorrectMission
	{
		get
		{
			return GameObjectSingleton<TutorialManager>.Instance.currentState == TutorialState.FirstMap;
		}
	}

	protected override void WaveStartImpl()
	{
		gameManager.ChangeNightTimer(3600);
		
		foreach (var character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
		{
			// The buff is added with the TutorialManager instance as its source and a value of 1.
			// BusBreakdownTutorial removes it using the same source.
			character.BuffAccounting.AddBuff(GameObjectSingleton<TutorialManager>.Instance, BuffID.NeverTires, 1);
		}
	}

	protected override void AllObjectivesCompleteImpl()
	{
		// The state is advanced before the hint is scheduled, so it already reads SecondBase
		// during the half-second delay.
		GameObjectSingleton<TutorialManager>.Instance.currentState = TutorialState.SecondBase;

		DOVirtual.DelayedCall(0.5f, delegate
		{
			BackToBusHint();
		});
	}

	protected override void CharactersUnloadedImpl()
	{
		// The subscriptions are made only after unloading, so progress changes before that point
		// are not seen.
		moveToPositionObjective.ProgressChanged += MoveObjectiveUpdated;
		lootFirstHouseObjective.ProgressChanged += LootObjectiveUpdated;

		DOVirtual.DelayedCall(1f, delegate
		{
			CameraHint();
		});
	}

	void MoveObjectiveUpdated(float progress)
	{
		// The progress argument is ignored and only Completed decides. The handler unsubscribes in
		// the same call, so the looting hint is scheduled once.
		if (!moveToPositionObjective.Completed) return;
		DOVirtual.DelayedCall(0.5f, delegate
		{
			LootingHouseHint();
		});

		moveToPositionObjective.ProgressChanged -= MoveObjectiveUpdated;
	}

	void LootObjectiveUpdated(float progress)
	{
		// This works the same way as MoveObjectiveUpdated, but for the loot objective and the
		// objectives-panel hint.
		if (!lootFirstHouseObjective.Completed) return;
		DOVirtual.DelayedCall(0.5f, delegate
		{
			ObjectivesPanelHint();
		});
		
		lootFirstHouseObjective.ProgressChanged -= LootObjectiveUpdated;
	}

	void CameraHint()
	{
		Pause();
		teacherBubble.Show();
		teacherBubble.TeacherGoToMiddle();
		teacherBubble.MoveToCenter();

		var cameraButton = GameObjectSingleton<GlyphManager>.Instance.GetInline(ButtonFunction.Button_Camera_Pan);
		
		// Keyboard players see the camera glyph followed by "/" and the WASD glyph, while joystick
		// players see only the camera glyph.
		if (!GameObjectSingleton<InputInformation>.Instance.UsingJoystick)
		{
			
			cameraButton += "/" + GameObjectSingleton<GlyphManager>.Instance.GetInline("wasd");
		}

		// The localized text needs a {0} placeholder, which the glyph string fills.
		var hintText = string.Format(Loca.Get("tutorials/walkthrough_game1_camera"), cameraButton);
		
		teacherBubble.GenericClickableHint(hintText, () => MovementHint());
	}

	

	void MovementHint()
	{
		TargetArea toTarget = FindObjectOfType<TargetArea>();

		// The camera locks onto the target area, and its RemoveFog component is enabled so that
		// the destination becomes visible.
		zoom.ZoomToAndLock(toTarget.transform);
		toTarget.GetComponent<RemoveFog>().enabled = true;
		teacherBubble.TeacherGoLeft();
		
		var hintText = string.Format(Loca.Get("tutorials/walkthrough_game1_movement"),
			GameObjectSingleton<GlyphManager>.Instance.GetInline(ButtonFunction.Button_Regroup_And_Loot));
		
		teacherBubble.GenericClickableHint(hintText, () => CloseHintAndResumeGame());
	}

	void LootingHouseHint()
	{
		Pause();

		// This picks the first house marker whose TreatAsSurvivorHouse is false. FirstOrDefault
		// returns null when there is none, so such a marker has to exist.
		var house = FindObjectsOfType<TutorialHouseSpawnMarker>().FirstOrDefault(t => !(t.TreatAsSurvivorHouse));
		zoom.ZoomToAndLock(house.transform);

		teacherBubble.Show();
		teacherBubble.TeacherGoLeft();
		teacherBubble.MoveToCenter();
		
		var hintText = string.Format(Loca.Get("tutorials/walkthrough_game1_looting_objects"),
			GameObjectSingleton<GlyphManager>.Instance.GetInline(ButtonFunction.Button_Regroup_And_Loot));
		
		teacherBubble.GenericClickableHint(hintText, () => CloseHintAndResumeGame());

	}

	void ObjectivesPanelHint()
	{
		Pause();
		// The bubble is aimed at the panel's CenterPoint transform, not at the panel itself.
		var panel = FindObjectOfType<TutorialObjectivePanel>().CenterPoint;
		
		teacherBubble.Show();
		teacherBubble.TeacherRight();
		teacherBubble.SetHoleScaleMultiplier(2f);
		teacherBubble.MoveTo(panel.position);
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_game1_objectives"), () => CloseHintAndResumeGame());
	}

	public void AirstrikeHint()
	{
		if (showedAirstrikeHint) return;
		// The flag is set before any hint work, so even a repeated call during the hint is
		// ignored.
		showedAirstrikeHint = true;

		Pause();
		TutorialAirstrikeTreeMarker airstrikeMarker = FindObjectOfType<TutorialAirstrikeTreeMarker>();

		zoom.ZoomToAndLock(airstrikeMarker.transform);
		// Fog is cleared around the airstrike marker so that the highlighted tree can be seen.
		airstrikeMarker.GetComponent<RemoveFog>().enabled = true;

		teacherBubble.Show();
		teacherBubble.TeacherRight();
		teacherBubble.MoveToCenter();
		
		var hintText = string.Format(Loca.Get("tutorials/walkthrough_game1_airstrike"),
			GameObjectSingleton<GlyphManager>.Instance.GetInline(ButtonFunction.Button_BasicAbility1));
		teacherBubble.GenericClickableHint(hintText, () => CloseHintAndResumeGame());
	}

	void BackToBusHint()
	{
		Pause();

		// The camera locks onto the truck inherited from the base class.
		zoom.ZoomToAndLock(truck.transform);
		
		teacherBubble.Show();
		teacherBubble.TeacherRight();
		teacherBubble.MoveToCenter();
		teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_game1_back_to_bus"), () =>
		{
			CloseHintAndResumeGame();
			// The tutorial is flagged as finished only when the player clicks this last hint.
			FlagTutorialAsFinished();
		});
	}
}
