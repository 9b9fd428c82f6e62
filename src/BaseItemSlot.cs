/// <summary>
/// Slot type that holds one BaseItemDefinition and uses all the generic slot behaviour.
/// </summary>
public class BaseItemSlot : GenericSlot<BaseItemDefinition>
{
}
