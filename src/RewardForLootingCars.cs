/*
 * Grants the configured economy amount each time countNeeded searchable containers have been
 * looted within a wave. On each BeginPrepareWave it resets the count and waits for the container
 * manager's next ItemsDistributed event. It then subscribes to Looted on every distributed
 * container and unsubscribes from the distribution event. On WaveWon it drops the Looted
 * subscriptions again, and OnDestroy removes any handlers still attached.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardForLootingCars : MonoBehaviour
{
    [SerializeField] private int countNeeded = 1;
    [SerializeField] private GameBalance.GameEconomyAmount economyAmount;
    

    private SearchableContainerManager searchableContainerManager;
    private RAGameManager gameManager;
    private int currentCount = 0;

    /// <summary>
    /// The container set from the last distribution, kept so its Looted handlers can be removed
    /// later; null until the first distribution.
    /// </summary>
    private HashSet<SearchableContainer> currentContainers = null;
    
    private void Start()
    {
        searchableContainerManager = FindObjectOfType<SearchableContainerManager>();
        gameManager = RAGameManager.FindInstance();
        gameManager.BeginPrepareWave += OnWaveStarted;
        gameManager.WaveWon += CleanUp;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave -= OnWaveStarted;
            gameManager.WaveWon -= CleanUp;
        }

        if (searchableContainerManager != null)
        {
            searchableContainerManager.ItemsDistributed -= ListenToContainers;
        }

        if (currentContainers != null)
        {
            foreach (SearchableContainer container in currentContainers)
            {
                container.Looted -= onContainerLooted;
            }
        }
    }

    private void CleanUp(int obj)
    {
        if (currentContainers == null)
        {
            return;
        }
        
        foreach (SearchableContainer container in currentContainers)
        {
            if (container != null)
            {
                // The null check skips containers that Unity has destroyed since the distribution.
                container.Looted -= onContainerLooted;
            }
        }
    }

    private void OnWaveStarted(int obj)
    {
        currentCount = 0;
        searchableContainerManager.ItemsDistributed += ListenToContainers;
    }

    private void ListenToContainers(HashSet<SearchableContainer> containers)
    {
        foreach (SearchableContainer container in containers)
        {
            container.Looted += onContainerLooted;
        }

        currentContainers = containers;
        // Unsubscribing after the first call means only the distribution that follows a wave start
        // is tracked.
        searchableContainerManager.ItemsDistributed -= ListenToContainers;
    }

    private void onContainerLooted(ProgressLootable obj)
    {
        currentCount++;
        if (currentCount >= countNeeded)
        {
            GameBalance.Instance.AddAmount(economyAmount);
            // Example: with countNeeded 3, the grant comes on the 3rd, 6th and 9th loot of the
            // wave, and the counter resets each time.
            currentCount = 0;
        }
    }
}
