/// <summary>
/// Mission that exposes an integer tier.
/// </summary>
public interface ITieredMission
{
	int Tier { get; }
}
