/// <summary>
/// Lazily builds one shared damage multiplier. It is rebuilt when the cached prestige source is
/// missing or is a destroyed PrestigeManager, which Unity's Equals override detects. While no
/// manager exists, every access builds a new one.
/// </summary>
public class PrestigeBasedDamageMultiplierFactory
{
    private static PrestigeBasedDamageMultiplier _instance;

    private static IPrestigeLevel prestigeLevel;
    public static PrestigeBasedDamageMultiplier Instance
    {
        get
        {
            if (_instance != null && prestigeLevel != null && !prestigeLevel.Equals(null))
            {
                return _instance;
            }
            
            prestigeLevel = PrestigeManager.FindInstance();
            _instance = new PrestigeBasedDamageMultiplier(prestigeLevel);
            return _instance;
        }
    }
}
