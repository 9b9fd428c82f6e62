using UnityEngine;

/// <summary>
/// Start of an ingredient line: puts a new ItemToSpawn on the belt every spawnInterval seconds.
/// </summary>
public class FactoryItemSpawner : AbstractFactoryMachine
{
    [SerializeField] private float spawnInterval = 4f;

    private float timer;

    public FactoryItem ItemToSpawn { get; set; }

    private void Update()
    {
        if (Stopped || ItemToSpawn == null || Destination == null)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= spawnInterval)
        {
            timer -= spawnInterval;
            SendItem(ItemToSpawn);
        }
    }

    public override void ReceiveItem(FactoryItem item)
    {
        Destroy(item.gameObject);
    }
}
