/*
 * A specialization asset that lists initial, unlockable and signature objects. It decides from the
 * Leveling level whether an unlockable is available. Leveling must be assigned before
 * CurrentLevel, IsAvailable or HasEverythingUnlocked is used.
 */
using System;
using BitStrap;
using UnityEngine;

public class RunSpecialization : ScriptableObject {
    [SerializeField] private string specializationId;
    [SerializeField] string specializationName;
    [SerializeField] Color specializationColor;
    [SerializeField] private string unlockRequirement;

    public AbstractScriptableObjectList possiblePowers;
    public AbstractScriptableObjectList possibleItems;

    public bool randomPower;
    public bool randomItem;

    [SerializeField] private Sprite icon;
    [SerializeField] private ScriptableObject[] initials;
    [SerializeField] private ScriptableObject[] unlockables;
    [SerializeField] private ScriptableObject[] signatures;

    public string UnlockRequirement => unlockRequirement;
    public Color SpecializationColor => specializationColor;
    public int CurrentLevel => Leveling.Level;

    public ScriptableObject[] Initials => initials;
    public ScriptableObject[] Unlockables => unlockables;

    public Leveling Leveling { get; set;}

    public virtual bool IsUnlocked => true;

    public string SpecializationId => specializationId;

    public bool IsInitial(ScriptableObject obj) {
        return initials.Any(i => i == obj);
    }

    public bool Locks(ScriptableObject obj) {
        return unlockables.Any(u => u == obj);
    }

    /// <summary>
    /// Null and unlisted objects are never available.
    /// </summary>
    public bool IsAvailable(ScriptableObject obj) {
        if (obj == null) {
            return false;
        }

        int index = Array.IndexOf(unlockables, obj);
        if (index == -1) {
            return false;
        }

        // The array position sets the required level: index 0 needs level 2, and index 3 needs
        // level 5.
        return CurrentLevel >= index + 2;
    }

    /// <summary>
    /// Returns true for an empty unlockables array.
    /// </summary>
    public bool HasEverythingUnlocked() {
        return unlockables.All(t => IsAvailable(t));
    }

    public bool IsSignature(ScriptableObject obj){
        return signatures.Any(s => s == obj);
    }
}
