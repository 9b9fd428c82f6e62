using System;

/// <summary>
/// End of the production line: finished items leave the factory here and are counted.
/// </summary>
public class FactoryItemExit : AbstractFactoryMachine
{
    public event Action<FactoryItem> ItemDelivered;

    public int DeliveredItems { get; private set; }

    public override void ReceiveItem(FactoryItem item)
    {
        if (!Stopped)
        {
            DeliveredItems++;
            ItemDelivered?.Invoke(item);
        }
        Destroy(item.gameObject);
    }
}
