/// <summary>
/// Flag telling whether looting is blocked for the player.
/// </summary>
public interface IPlayerLootBlock
{
	bool IsBlockedForPlayer { get; }
}
