/// <summary>
/// Holds a single leaderboard id, leaderboard_highscore, as a compile-time string constant.
/// </summary>
public static class GPGSIds
{
	public const string leaderboard_highscore = "LEADERBOARD_ID_PLACEHOLDER";
}
