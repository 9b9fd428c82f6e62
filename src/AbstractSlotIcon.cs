/// <summary>
/// Icon of a slot that can stay highlighted while the slot is being filled from another panel.
/// </summary>
public abstract class AbstractSlotIcon : AbstractSelectableIcon
{
    public abstract void SetPermanentHighlight();

    public abstract void RemovePermanentHighlight();
}
