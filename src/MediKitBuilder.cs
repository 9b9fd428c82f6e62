/// <summary>
/// Wraps a UtilityItem in a new UtilityInstance for an item container.
/// </summary>
public sealed class MediKitBuilder
{
    public static UtilityInstance BuildMediItem(UtilityItem type)
    {
        return new UtilityInstance(type);
    }
}
