/*
 * Activates run modifiers for a run. Awake first resets every modifier that needs it, taken from
 * both the unfiltered challenge list and the daily list. It then selects the ones in use: the
 * filtered challenge list, plus the current daily modifiers when daily mode is active. Game-scope
 * modifiers activate at once. Character-scope modifiers activate again each time a survivor is
 * added and when spawning finishes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RunModifierManager : MonoBehaviour {

    [SerializeField] AbstractObjectListFilter challengeModModifierList;

    private IRunModifier[] allPossbileRunModifiers;
    private IRunModifier[] usedModifiersForRun;

    private SurvivorManager survivorManager;

    private void Awake() {
        // Union drops entries that appear in both lists, so no modifier is reset twice.
        allPossbileRunModifiers = challengeModModifierList.UnfilteredObjects<IRunModifier>().Union(DailyModeController.Instance.DailyModifierList.Objects<IRunModifier>()).ToArray();
        foreach (var item in allPossbileRunModifiers) {
            if (item.NeedsReset) {
                item.DisableModifier();
            }
        }

        usedModifiersForRun = challengeModModifierList.Objects<IRunModifier>();
        
        if (DailyModeController.Instance.Active) {
            usedModifiersForRun = usedModifiersForRun.Union(
                DailyModeController.Instance.CurrentDailyModeInformation.DailyModifiers.OfType<IRunModifier>()
            ).ToArray();
        }

        survivorManager = SurvivorManager.Instance;
        
        ApplyStartModifiers();
        survivorManager.SurvivorAdded += ApplyCharacterBuffs;
        survivorManager.FinishedSpawning += ApplyCharacterBuffsAll;
    }

    private void OnDestroy() {
        // ReferenceEquals skips Unity's overloaded null test, so the handlers are unsubscribed
        // whenever the field was ever assigned.
        if (!ReferenceEquals(survivorManager, null)) {
            survivorManager.SurvivorAdded -= ApplyCharacterBuffs;
            survivorManager.FinishedSpawning -= ApplyCharacterBuffsAll;
        }
    }

    private void ApplyCharacterBuffsAll(IEnumerable<CharacterBehaviour> characters) {
        foreach (var item in usedModifiersForRun.Where(t => t.Scope == ModifierScope.Character)) {
            item.ActivateModifier();
        }
    }

    /// <summary>
    /// The added character is not passed on, because ActivateModifier takes no argument and every
    /// character-scope modifier is re-activated.
    /// </summary>
    private void ApplyCharacterBuffs(CharacterBehaviour character) {
        foreach (var item in usedModifiersForRun.Where(t => t.Scope == ModifierScope.Character)) {
            item.ActivateModifier();
        }
    }

    private void ApplyStartModifiers() {
        foreach (var item in usedModifiersForRun.Where(t => t.Scope == ModifierScope.Game)) {
            item.ActivateModifier();
        }
    }
}
