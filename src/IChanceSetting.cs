/// <summary>
/// Exposes a single float, DestroyChance, for implementers to supply.
/// </summary>
public interface IChanceSetting
{
	float DestroyChance { get; }
}
