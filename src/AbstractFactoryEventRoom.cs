using UnityEngine;

/// <summary>
/// The event of one final-wave factory room: the tile it is built on, the objectives and title it
/// shows, and how the room's door key is earned. The controller loads the room when the squad
/// enters and unloads it when the squad leaves through the door.
/// </summary>
public abstract class AbstractFactoryEventRoom : ScriptableObject
{
    [SerializeField] private FirstPassTile tile;
    [SerializeField] private ObjectiveList objectives;
    [SerializeField] private string missionTitleKey;
    [Header("Key")]
    [SerializeField] private GameObject keyPrefab;
    [SerializeField] private float keyDropRadius = 1f;
    [Header("Alarm")]
    [SerializeField] private float timeUntilAlarm = 45f;

    private FactoryAlarmSystem alarm;

    public FirstPassTile Tile => tile;

    public ObjectiveList Objectives => objectives;

    public string MissionTitle => Loca.Get(missionTitleKey);

    public FactoryRoom TileInstance { get; set; }

    public bool KeySpawned { get; private set; }

    public abstract void LoadRoom();

    public abstract void UnloadRoom();

    /// <summary>
    /// Removes the room's handlers from outside objects; called on unload and when the controller
    /// is destroyed.
    /// </summary>
    public virtual void DoUnsubscribing()
    {
    }

    /// <summary>
    /// Called once the squad has come through the door into this room.
    /// </summary>
    public virtual void CharactersPlaced()
    {
    }

    /// <summary>
    /// Sets off the room's alarm after timeUntilAlarm seconds (at once when it is 0).
    /// </summary>
    protected void StartAlarm()
    {
        alarm = TileInstance != null ? TileInstance.GetComponentInChildren<FactoryAlarmSystem>() : null;
        if (alarm == null)
        {
            return;
        }
        if (timeUntilAlarm > 0)
        {
            alarm.WaitForAlarm(timeUntilAlarm);
        }
        else
        {
            alarm.StartAlarm();
        }
    }

    /// <summary>
    /// Drops the room's door key at the position; a room drops one key only.
    /// </summary>
    protected void SpawnKey(Vector3 position)
    {
        if (KeySpawned)
        {
            return;
        }
        KeySpawned = true;
        if (keyPrefab != null)
        {
            SpawnPrefabsInRadius.SpawnSinglePrefabPooled(position, keyPrefab, keyDropRadius);
        }
    }

    /// <summary>
    /// Silences the room's alarm when the room is left.
    /// </summary>
    protected virtual void DoCleanUp()
    {
        if (alarm == null && TileInstance != null)
        {
            alarm = TileInstance.GetComponentInChildren<FactoryAlarmSystem>();
        }
        if (alarm != null)
        {
            alarm.StopAlarm();
        }
    }
}
