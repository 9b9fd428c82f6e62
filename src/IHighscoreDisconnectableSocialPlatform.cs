/// <summary>
/// Reports highscore reconnect and disconnect state and starts a reconnect attempt.
/// </summary>
public interface IHighscoreDisconnectableSocialPlatform
{
	bool IsReconnecting { get; }

	bool IsDisconnected { get; }

	void TryToReconnectHighscores();
}
