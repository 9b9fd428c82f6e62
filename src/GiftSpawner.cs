/*
 * Each time a wave starts, asks the loot distribution manager to place amount gifts, chosen from
 * possibleGifts, at random spots on the map.
 */
using UnityEngine;

public class GiftSpawner : MonoBehaviour
{
    [SerializeField]
    private MapLootDistributionManager lootManager;

    [SerializeField]
    private int amount = 1;

    private RAGameManager gameManager;

    [SerializeField]
    private AbstractCurrencyLoot[] possibleGifts;

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();

        gameManager.WaveStarted += SpawnGift;
    }

    private void OnDestroy()
    {
        // gameManager is only assigned in Start, so unsubscribing relies on Start having run.
        gameManager.WaveStarted -= SpawnGift;
    }

    private void SpawnGift(int waveNumber)
    {
        // With no gifts configured, nothing is spawned.
        if (possibleGifts.Length == 0)
        {
            return;
        }

        lootManager.SpawnItemsRandomly(amount, possibleGifts);
    }
}
