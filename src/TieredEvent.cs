/// <summary>
/// A game event that comes in tiers; a higher tier replaces the lower ones once unlocked.
/// </summary>
public interface TieredEvent
{
    int Tier { get; }
}
