/*
 * Base behaviour for an object that a survivor opens by spending time on it. Loot picks the
 * nearest visible autonomous survivor not yet tried, checks that it can reach this object, assigns
 * it as the current looter and forces it to target this object. ContinueUnlock then adds one
 * frame's worth of time per call through DoProgress, scaled by the looter's buffs, until
 * timeNeeded is passed. finishedLooting spawns the contained prefabs, raises Looted, and then
 * either releases the looter or resets for another round. SetProgressVisibility keeps the progress
 * canvas and the looping sound in step with this state, and quitting or the looter's death clears
 * the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Rewired;
using UnityEngine;
using MapGeneration;

public abstract class ProgressLootable : AbstractCurrencyLoot, ISurvivorLootBlock {

	#region Events
	public event Action<ProgressLootable> Looted;
	public event Action<CharacterBehaviour> OnLooterAssigned;
	#endregion

	#region Attributes
	[SerializeField] private GameObject[] containedPrefabs;
	[SerializeField] private LootProgressCanvas progressCanvas;

	[SerializeField] private VariableSound soundWhileLooting;
	[SerializeField] private float timeNeeded;
	[SerializeField] private bool repeatable;
	[SerializeField] private float lootDropRadius = 3;

	private float _progressedTime;
	protected CharacterBehaviour currentLooter;
	private float lastActivityTime;
	public bool OpenCommand;

	private SoundSpawner soundSpawner;
	private SurvivorManager survivorSpawner;
	protected List<CharacterBehaviour> wasTargetedBy = new List<CharacterBehaviour>();

	private bool _pointing = true, playingsound = false;
	#endregion

	#region Properties
	/// <summary>
	/// Only true within 0.1 s of the last DoProgress call, so it turns false a few frames after
	/// progress stops.
	/// </summary>
	public bool IsOpeningRightNow => Time.time - lastActivityTime < 0.1f;

	public float TimeNeeded {
		get => timeNeeded;
		set => timeNeeded = value;
	}

	public GameObject[] ContainedPrefabs {
		get => containedPrefabs;
		set => containedPrefabs = value;
	}

	public float progressedTime {
		get => _progressedTime;
		// The canvas fill is progress over timeNeeded, so 1.5 s done of 3 s gives 0.5.
		set {
			_progressedTime = value;
			if(progressCanvas != null)
				progressCanvas.FillPercentage = _progressedTime / timeNeeded;
		}
	}

	public float Progress => progressedTime / TimeNeeded;

	protected bool Pointing {
		get { return _pointing; }
		set {
			// Skipping unchanged values means the canvas is only told when pointing actually
			// flips.
			if(value == Pointing)
				return;
			_pointing = value;
			if(progressCanvas != null)
				progressCanvas.SetPointing(_pointing);
		}
	}

	public bool IsBlockedForSurvivors => true;

	protected override bool AddDraggingComponent => false;
	#endregion

	/// <summary>
	/// Each enable resets progress and pointing. The canvas is re-read from the children after the
	/// reset, so the reset fill goes to the serialized canvas, if any.
	/// </summary>
	protected override void onEnable() {
		survivorSpawner = GameObjectSingleton<SurvivorManager>.Instance;
		progressedTime = 0;
		Pointing = false;
		soundSpawner = GameObjectSingleton<SoundSpawner>.Instance;
		progressCanvas = GetComponentInChildren<LootProgressCanvas>();
	}

	public override void Loot(LootSack looter) {
		if(WasLootet)
			return;
		// A Loot call while OpenCommand is already set turns shouldAssign false, so the call
		// cancels the pending command instead of assigning again.
		var shouldAssign        = !OpenCommand;
		var nearestSurvivor = findNearestSurvivor();
		shouldAssign            = shouldAssign && nearestSurvivor != null;

		if(shouldAssign) {
			// If the survivor can't reach this object, a tooltip is shown and no one is assigned.
			shouldAssign = isPathPossibleForSurvivor(nearestSurvivor);
			if(!shouldAssign) {
				var bubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MouseTooltipBubble>();
				if(bubble != null) {
					bubble.ShowWorldSpaceTooltipAtMouse(Loca.Get("interface/not_reachable"), 2f);
				}
			}
		}

		OpenCommand = shouldAssign;

		Pointing = shouldAssign;

		// Any previous looter is released first, so at most one survivor holds this lock.
		if(CurrentLooter != null) {
			unassignCharacter(CurrentLooter);
		}

		if(shouldAssign) {
			assignLooter(nearestSurvivor);
			HandlingAssigningImpl(nearestSurvivor);
			nearestSurvivor?.ForceTarget(this);
			Looter = nearestSurvivor.GetComponent<LootSack>();
			// Recording the survivor makes the next assignment prefer a different one.
			wasTargetedBy.Add(CurrentLooter);
			OnLooterAssigned?.Invoke(nearestSurvivor);
		}
	}

	private bool isPathPossibleForSurvivor(CharacterBehaviour nearestSurvivor) {
		if(nearestSurvivor == null)
			return false;
		return ReachabilityExtension.IsReachableFrom(nearestSurvivor.Position, Position, -1);
	}

	protected override void lootImpl() {
	}

	private CharacterBehaviour findNearestSurvivor() {
		// When every visible survivor has already been tried, the list is cleared so the cycle
		// restarts. Example with A nearer than B: the first assignment picks A, the next picks B,
		// and the one after that clears the list and picks A again. The result is null if no
		// remaining survivor is both visible and autonomous.
		if(survivorSpawner.AliveSurvivorsInTeam.Except(wasTargetedBy).Any(c => c.IsVisible) == false) // Before the clear, if someting else can be targeted
			wasTargetedBy.Clear();
		var survivor = survivorSpawner.AliveSurvivorsInTeam.Except(wasTargetedBy).OrderBy(s
			                                                                                  => Vector2.Distance(
				                                                                                  s.Position, transform.position))
			                              .FirstOrDefault(c => c.Autonomous && c.IsVisible);
		return survivor;
	}

	public void StartUnlock(CharacterBehaviour character) {
		SetProgressVisibility(true);
		onStartUnlocking(character);
	}

	public void ContinueUnlock() {
		// Once looted, further calls do nothing until a repeatable reset clears WasLootet.
		if(WasLootet)
			return;
		SetProgressVisibility(true);
		Pointing = false;
		onUnlocking();
		DoProgress();
	}

	protected void DoProgress() {
		lastActivityTime = Time.time;
		// Needs an assigned looter. A buff sum of 0.5 speeds progress 1.5 times, so a 3 s lootable
		// finishes in 2 s.
		progressedTime   += Time.deltaTime * (1 + currentLooter.Character.Stats.BuffAccounting.ReadBuffSum(BuffType.FASTER_COMPRESSION));
		if(progressedTime > timeNeeded) {
			finishedLooting();
		}
	}


	protected virtual void onUnlocking() {
	}

	protected virtual bool destroyColiderWhenFinished => true;

	public bool Repeatable {
		get { return repeatable; }
		set { repeatable = value; }
	}

	public CharacterBehaviour CurrentLooter => currentLooter;

	protected void finishedLooting() {
		SetProgressVisibility(false);
		if(progressCanvas != null)
			progressCanvas.FillPercentage = 0;
		WasLootet                         = true;
		Pointing                          = false;
		PlayLootSound();


		//dont spawn the Loot at the exact point
		foreach(GameObject go in containedPrefabs) {
			if(go != null)
				SpawnPrefabsInRadius.SpawnSinglePrefabPooled(myTransform.position, go.gameObject, lootDropRadius);
		}

		myTransform.DOShakeScale(0.25f, 0.2f, 0, 0f);
		if(progressCanvas != null)
			progressCanvas.PlayParticles();

		Looted?.Invoke(this);

		// If not repeatable, WasLootet stays true so Loot and ContinueUnlock return early from now
		// on. A repeatable object resets its progress and keeps the looter assigned so the looter
		// can go again.
		if(Repeatable == false) {
			if(destroyColiderWhenFinished) {
				foreach(var collider2D in GetComponentsInChildren<Collider2D>()) {
					Destroy(collider2D);
				}
			}

			if(CurrentLooter != null) {
				unassignCharacter(CurrentLooter);
			}

			onFinishedLooting();
		}
		else {
			SetProgressVisibility(true);
			if(progressCanvas != null)
				progressCanvas.FillPercentage = 0;
			progressedTime = 0;
			WasLootet      = false;
		}
	}

	protected void SetProgressVisibility(bool visible) {
		if(progressCanvas != null) {
			progressCanvas.SetVisible(visible);
			progressCanvas.SetActiveLooting(visible);
		}

		if(soundWhileLooting != null) {
			// The playingsound flag stops a second sound coroutine from starting. Hiding stops
			// every coroutine on this behaviour.
			if(visible) {
				if(playingsound == false)
					StartCoroutine(LootingSoundRoutine());
				playingsound = true;
			}
			else {
				StopAllCoroutines();
				playingsound = false;
			}
		}
	}

	protected virtual void onFinishedLooting() {
	}

	protected virtual void onStartUnlocking(CharacterBehaviour character) {
	}

	public virtual void HandlingQuittedBy(CharacterBehaviour characterResponsibleFor) {
		unassignCharacter(characterResponsibleFor);
		HandlingQuittetByImpl(characterResponsibleFor);
		// The command is only cleared when the quit actually left no looter.
		if(currentLooter == null) {
			OpenCommand = false;
			Pointing    = false;
		}
	}

	protected virtual void HandlingQuittetByImpl(CharacterBehaviour characterResponsibleFor) {
	}

	protected void assignLooter(CharacterBehaviour looter) {
		if(currentLooter != null) {
			currentLooter.ReceivedDamage -= OnCurrentLooterDamaged;
		}
		// The damage subscription moves with the looter, so only the current looter's death is
		// watched.
		currentLooter = looter;
		looter.AutonomousLocks.Add(this);
		if(currentLooter != null) {
			currentLooter.ReceivedDamage += OnCurrentLooterDamaged;
		}
	}

	protected virtual void HandlingAssigningImpl(CharacterBehaviour characterResponsibleFor) {
	}


	protected void unassignCharacter(CharacterBehaviour character) {
		// Looter is only cleared when it belongs to this character. currentLooter is cleared
		// whichever character is passed.
		if(Looter != null && character != null && character.gameObject == Looter.gameObject) {
			Looter = null;
		}

		if(currentLooter != null) {
			currentLooter.ReceivedDamage -= OnCurrentLooterDamaged;
			currentLooter = null;
		}
		
		character.AutonomousLocks.Remove(this);
		// The target is reset and the progress hidden only if the character still targets this
		// object.
		if(IsCharacterTargetingMe(character) == false)
			return;
		character.ForceTarget(null);
		SetProgressVisibility(false);
	}

	protected bool IsCharacterTargetingMe(CharacterBehaviour character) {
		if(character == null)
			return false;
		return this == character.CurrentTarget;
	}

	private void OnCurrentLooterDamaged(IDamagable arg1, Damage arg2) {
		// Damage only matters once the looter is completely damaged. currentLooter stays set after
		// the handler unsubscribes.
		if(currentLooter.IsCompletelyDamaged == false)
			return;
		SetProgressVisibility(false);
		CharacterDiedImpl();
		OpenCommand = false;
		Pointing    = false;
		currentLooter.ReceivedDamage -= OnCurrentLooterDamaged;
	}

	protected virtual void CharacterDiedImpl() {
	}

	/// <summary>
	/// Replays the sound and waits for the clip's length each time, until
	/// SetProgressVisibility(false) stops it.
	/// </summary>
	private System.Collections.IEnumerator LootingSoundRoutine() {
		while(true) {
			var audioSource = soundSpawner.PlaySound(soundWhileLooting, transform.position);
			yield return new WaitForSeconds(audioSource.clip.length);
		}
	}
}
