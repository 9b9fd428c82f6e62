/// <summary>
/// A social platform that must be told the game's achievement ids before it can load them.
/// </summary>
public interface IAchievementDefinitionRequirer
{
    void SetAchievements(string[] achievementIds);
}
