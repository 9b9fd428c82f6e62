/// <summary>
/// Two daily verification methods: a leaderboard check or a local save check.
/// </summary>
public enum DailyVerificationMethod
{
	LeaderboardCheck,
	LocalSaveCheck
}
