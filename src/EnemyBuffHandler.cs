/// <summary>
/// Buff types that enemies react to.
/// </summary>
public static class EnemyBuffHandler
{
    public static class BuffTypes
    {
        public const int INVINCIBLE = (int) BuffType.InvincibilityActivationFlag;
    }
}
