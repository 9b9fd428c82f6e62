/// <summary>
/// Lazily creates one shared BaseEquipUsageNotifications on first access and returns that same
/// instance afterwards.
/// </summary>
public class BaseEquipUsageNotificationsFactory
{
    private static BaseEquipUsageNotifications instance;

    public static BaseEquipUsageNotifications Instance
    {
        get
        {
            instance = instance ?? new BaseEquipUsageNotifications();
            return instance;
        }
    }
}
