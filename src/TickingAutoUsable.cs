using UnityEngine;

/// <summary>
/// Auto usable that fires by itself on every tick of its ticker; its power slot holds several uses.
/// </summary>
[RequireComponent(typeof(TickingUsableTicker))]
public class TickingAutoUsable : AutoUsable, IMaxPowerSlotSpecification
{
    [SerializeField] private int maxCapacityOfAssignedPowerSlot = 1;

    public int MaxCapacityOfAssignedPowerSlot => Mathf.Max(maxCapacityOfAssignedPowerSlot, RequiredAmountOfTokens);

    protected override void Awake()
    {
        base.Awake();
        if (GetComponent<TickingUsableTicker>() == null)
        {
            gameObject.AddComponent<TickingUsableTicker>();
        }
    }
}
