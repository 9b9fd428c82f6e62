/*
 * Defines the base asset for a game event or modifier. It holds a localization key for the name
 * and description, an ID checked for uniqueness in the inspector, and options for GUI visibility
 * and mission color. Subclasses must implement StartEvent and CleanupEvent, and may override the
 * SelectEvent hook and the map-size check, which accepts every map by default.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class AbstractGameEvent : ScriptableObject, IGameEventMeta
{
    [SerializeField] private string _eventName;
    [SerializeField] private string _eventDescription;
    [SerializeField, ValidateInput("IdIsUnique", "ID has to be unique")] private string _id;

    [SerializeField] bool _dontShowGUI;
    [SerializeField]
    bool overrideColor;
    [SerializeField]
    Color missionColor;

    public virtual bool SupportedByMapSize(Vector2 mapSize) => true;

    /// <summary>
    /// Only subclasses set this, so each event decides for itself when it counts as running.
    /// </summary>
    public bool Active { get; protected set; }
    public virtual void SelectEvent()
    {
        
    }

    public abstract void StartEvent();

    public abstract void CleanupEvent();

    /// <summary>
    /// The serialized value is a localization key, and it is looked up again on every read.
    /// </summary>
    public string EventName => Loca.Get(_eventName);

    public string EventDescription => Loca.Get(_eventDescription);

    public string ID => _id;

    public bool DontShowGui => _dontShowGUI;

    public Color MissionColor
    {
        get => missionColor;
        set => missionColor = value;
    }

    public bool OverrideColor
    {
        get => overrideColor;
        set => overrideColor = value;
    }
}
