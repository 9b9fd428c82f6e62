/// <summary>
/// End of the production line: finished items leave the factory here and are counted.
/// </summary>
public class FactoryItemExit : AbstractFactoryMachine
{
    public int DeliveredItems { get; private set; }

    public override void ReceiveItem(FactoryItem item)
    {
        if (!Stopped)
        {
            DeliveredItems++;
        }
        Destroy(item.gameObject);
    }
}
