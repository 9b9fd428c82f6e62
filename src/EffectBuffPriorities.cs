/// <summary>
/// Buff slots of effects that multiply the damage an entity deals; Permanent lasts for the whole
/// run.
/// </summary>
public static class EffectBuffPriorities
{
    public const int Permanent = 340;
}
