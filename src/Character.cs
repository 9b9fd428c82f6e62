/*
 * Bundles a character's stats and visual representation under a unique string id, serialized so
 * Unity can store it, and reads the name from the representation.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class Character
{
    [SerializeField]
    private CharacterRepresentation _representation;

    [SerializeField]
    private CharacterStats _stats;

    [SerializeField]
    private string guid;

    public Character() {

    }

    public Character(CharacterStats stats, CharacterRepresentation repr)
    {
        _stats = stats;
        _representation = repr;
        // A new GUID is assigned only in this constructor; the parameterless one leaves guid
        // unassigned.
        guid = Guid.NewGuid().ToString();
    }

    public string GUID => guid;

    public CharacterStats Stats => _stats;

    public CharacterRepresentation Representation => _representation;

    public string Name => Representation.Name;
}
