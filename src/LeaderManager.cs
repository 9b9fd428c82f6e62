/*
 * Chooses one survivor as leader once spawning finishes and keeps that leader's boost effects
 * applied. SurvivorManager's FinishedSpawning event runs SetupLeader. SetupLeader picks a survivor
 * already flagged IsLeader, or else the highest-level one, and passes it to AssignNewLeader.
 * AssignNewLeader moves the boosts and the damage subscription from the old leader to the new one.
 * When the leader's IsCompletelyDamaged becomes true on a damage event, the highest-level survivor
 * is promoted.
 */
using System;
using System.Linq;
using UnityEngine;

public class LeaderManager : MonoBehaviour {
    [SerializeField] private AbstractScriptableObjectList filteredBuffList;

    public CharacterBehaviour CurrentLeader { get; private set; }
    public event Action<CharacterBehaviour> NewLeaderAssigned;

    public AbstractCharacterBoostEffect[] CurrentActivatedBuffs { get => filteredBuffs; }

    /// <summary>
    /// Re-evaluated on every read, so RemoveBuffs disables whatever set is current at that moment.
    /// In daily mode the set is empty and no boost is applied.
    /// </summary>
    private AbstractCharacterBoostEffect[] filteredBuffs {
        get {
            if (DailyModeController.Instance.Active) { return new AbstractCharacterBoostEffect[0]; }

            return filteredBuffList.Objects<AbstractCharacterBoostEffect>();
        }
    }
    private SurvivorManager survivorManager;
    private CharacterBehaviour[] allCharacters => SurvivorManager.Instance.AliveSurvivorsInTeam;

    private void Awake() {
        survivorManager = SurvivorManager.Instance;
        // The subscription needs SurvivorManager.Instance to exist by Awake.
        survivorManager.FinishedSpawning += SetupLeader;
    }
    private void OnDestroy() {
        if (survivorManager != null) { survivorManager.FinishedSpawning -= SetupLeader; }
    }

    private void SetupLeader(System.Collections.Generic.IEnumerable<CharacterBehaviour> survivors) {
        CharacterBehaviour leader = allCharacters.FirstOrDefault(t => t.Character.Stats.IsLeader);
        if (leader != null) {
            AssignNewLeader(leader);
        } else {
            AssignNewLeader();
        }
    }

    private void ApplyBuffs(CharacterBehaviour character) {
        foreach (AbstractCharacterBoostEffect item in filteredBuffs) {
            item.ActivateBoostForCharacter(character);
        }
    }

    private void RemoveBuffs(CharacterBehaviour character) {
        foreach (AbstractCharacterBoostEffect item in filteredBuffs) {
            item.DisableBoostForCharacter(character);
        }
    }

    /// <summary>
    /// A null argument never matches an existing leader, so the early return in AssignNewLeader
    /// cannot block this reassignment.
    /// </summary>
    private void checkNewLeaderAssignment(IDamagable damagable, Damage damage) {
        if (!CurrentLeader.IsCompletelyDamaged) { return; }

        AssignNewLeader();
    }

    private void AssignNewLeader(CharacterBehaviour character = null) {
        if (CurrentLeader != null && character == CurrentLeader) { return; }

        if (CurrentLeader != null) {
            CurrentLeader.ReceivedDamage -= checkNewLeaderAssignment;
            RemoveBuffs(CurrentLeader);
        }

        // OrderByDescending is stable, so ties keep list order: for levels 3, 5, 5 the first
        // level-5 survivor wins.
        CharacterBehaviour nextLeader = character ? character : allCharacters.OrderByDescending(t => t.Character.Stats.Level).FirstOrDefault();
        if (nextLeader == null) { return; }

        nextLeader.Character.Stats.IsLeader = true;

        CurrentLeader = nextLeader;
        ApplyBuffs(CurrentLeader);
        // Subscribed only after the buffs are applied, and removed above before the buffs come
        // off.
        CurrentLeader.ReceivedDamage += checkNewLeaderAssignment;
        NewLeaderAssigned?.Invoke(CurrentLeader);
    }
}
