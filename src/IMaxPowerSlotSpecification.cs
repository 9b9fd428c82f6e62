/// <summary>
/// Exposes the maximum capacity of the assigned power slot.
/// </summary>
public interface IMaxPowerSlotSpecification
{
	int MaxCapacityOfAssignedPowerSlot { get; }
}
