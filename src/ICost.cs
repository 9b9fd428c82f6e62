/// <summary>
/// Exposes a cost as a GameBalance.GameEconomyAmount.
/// </summary>
public interface ICost
{
	GameBalance.GameEconomyAmount Cost { get; }
}
