/// <summary>
/// Buff types used as flags on characters.
/// </summary>
public static class BuffID
{
    public const int NeverTires = 300;
}
