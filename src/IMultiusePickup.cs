/// <summary>
/// Pickup that exposes how many uses remain.
/// </summary>
public interface IMultiusePickup
{
	int RemainingUses { get; }
}
