/*
 * Ties a searchable house to its building and reports when its looter comes out. On start,
 * SetupHouse resolves the building root and, from it, the door and the banner feedback, so
 * Position points at the door once one is found. The looterInside flag is set when unlocking
 * starts and cleared by leaveHouse, so the three exit paths raise HouseLeft only once per entry.
 */
using System;
using MapGeneration;
using UnityEngine;

/// <summary>
/// A house that a survivor searches from its door; HouseLeft is raised when the survivor comes out
/// again (search finished, called off, or the survivor went down).
/// </summary>
public class LootableHouse : ProgressLootable
{
    [SerializeField] private Transform door;
    [SerializeField] private bool useHouseFeedback = true;

    private LootableHouseFeedback houseFeedback;
    private bool looterInside;

    public event Action<LootableHouse> HouseLeft;

    public bool UseHouseFeedback
    {
        get => useHouseFeedback;
        set => useHouseFeedback = value;
    }

    public LootableHouseFeedback HouseFeedback => houseFeedback;

    /// <summary>
    /// Without a door, survivors are sent to the house's own position.
    /// </summary>
    public Vector3 DoorPosition => door != null ? door.position : transform.position;

    public override Vector3 Position => DoorPosition;

    protected override void startImpl()
    {
        SetupHouse();
    }

    /// <summary>
    /// Finds the door and the feedback of the building this house belongs to; safe to call again.
    /// </summary>
    public void SetupHouse()
    {
        var buildingRoot = findBuildingRoot();
        // A door set in the inspector wins; otherwise the first LootableHouseDoorTarget under the
        // root, inactive ones included, is used.
        if (door == null)
        {
            var doorTarget = buildingRoot.GetComponentInChildren<LootableHouseDoorTarget>(true);
            if (doorTarget != null)
            {
                door = doorTarget.transform;
            }
        }

        // A banner found earlier is unassigned, which unhooks its Looted handler and hides both of
        // its banners.
        if (!UseHouseFeedback)
        {
            if (houseFeedback != null)
            {
                houseFeedback.AssignHouse(null);
            }
            houseFeedback = null;
            return;
        }

        houseFeedback = buildingRoot.GetComponentInChildren<LootableHouseFeedback>(true);
        if (houseFeedback != null)
        {
            houseFeedback.AssignHouse(this);
        }
    }

    private Transform findBuildingRoot()
    {
        var composite = GetComponentInParent<CompositePrefab>();
        if (composite != null)
        {
            return composite.transform;
        }

        // Outside a composite, the direct parent stands for the building; a house at the scene
        // root searches only its own children.
        return transform.parent != null ? transform.parent : transform;
    }

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        assignLooter(character);
        looterInside = true;
    }

    protected override void onFinishedLooting()
    {
        leaveHouse();
    }

    protected override void HandlingQuittetByImpl(CharacterBehaviour characterResponsibleFor)
    {
        leaveHouse();
    }

    protected override void CharacterDiedImpl()
    {
        leaveHouse();
    }

    private void leaveHouse()
    {
        if (!looterInside)
        {
            return;
        }

        looterInside = false;
        HouseLeft?.Invoke(this);
    }
}
