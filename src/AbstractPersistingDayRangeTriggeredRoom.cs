using UnityEngine;

/// <summary>
/// Day-range room whose day count is kept in the run's room save under its own key.
/// </summary>
public abstract class AbstractPersistingDayRangeTriggeredRoom : AbstractDayRangeTriggeredRoom
{
    [SerializeField] private RoomPersistency roomPersistency;

    protected abstract string saveString { get; }

    protected override void Start()
    {
        CurrentDaysPassed = roomPersistency.LoadRoomKey(saveString);
        OnCurrentDaysPassedUpdated += SaveDaysPassed;
        base.Start();
    }

    private void SaveDaysPassed(int daysPassed)
    {
        roomPersistency.SaveRoomKey(saveString, daysPassed);
    }
}
