/*
 * Shows a factory door's lock as closed or open by toggling two optional display objects. It finds
 * its door among its children, inactive ones included, and recomputes its state whenever the
 * final-wave controller reports a key change or the door is looted. Both handlers are removed in
 * OnDestroy.
 */
using UnityEngine;

/// <summary>
/// The lock on a factory door: shows as locked until the squad holds a door key or the door
/// below it has been opened.
/// </summary>
public class FactoryDoorLock : MonoBehaviour
{
    [SerializeField] private GameObject lockedRepresentation;
    [SerializeField] private GameObject unlockedRepresentation;

    private FactoryDoor door;
    private FinalWaveController controller;

    public bool IsLocked { get; private set; } = true;

    private void Start()
    {
        door = GetComponentInChildren<FactoryDoor>(true);
        controller = GameObjectSingleton<FinalWaveController>.Instance;
        if (controller != null)
        {
            controller.OnDoorKeyStateUpdated += OnDoorKeyStateUpdated;
        }
        if (door != null)
        {
            door.Looted += OnDoorLooted;
        }
        refresh();
    }

    private void OnDestroy()
    {
        if (controller != null)
        {
            controller.OnDoorKeyStateUpdated -= OnDoorKeyStateUpdated;
        }
        if (door != null)
        {
            door.Looted -= OnDoorLooted;
        }
    }

    private void OnDoorKeyStateUpdated(bool hasKey)
    {
        refresh();
    }

    private void OnDoorLooted(ProgressLootable lootable)
    {
        refresh();
    }

    private void refresh()
    {
        bool opened = door != null && door.IsOpened;
        bool hasKey = controller != null && controller.HasADoorKey;
        // Locked only while the door is still shut and no key is held; a missing door or
        // controller counts as shut and keyless.
        IsLocked = !opened && !hasKey;
        if (lockedRepresentation != null)
        {
            lockedRepresentation.SetActive(IsLocked);
        }
        if (unlockedRepresentation != null)
        {
            unlockedRepresentation.SetActive(!IsLocked);
        }
    }
}
