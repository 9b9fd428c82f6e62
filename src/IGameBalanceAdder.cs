/// <summary>
/// Adds a GameEconomyAmount and returns a GameEconomyAmount result.
/// </summary>
public interface IGameBalanceAdder
{
	GameBalance.GameEconomyAmount AddAmount(GameBalance.GameEconomyAmount amount);
}
