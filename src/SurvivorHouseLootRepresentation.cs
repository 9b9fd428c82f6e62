/*
 * Shows a survivor or a night light at a house. Start subscribes to the loot spawner's cleanup,
 * which removes this object if nothing was displayed. DisplaySurvivor shows the skin and removes
 * everything once the house is looted. DisplayNightLight hides the house until danger time, then
 * restores it and lights a random window until it is looted.
 */
using System;
using System.Linq;
using UnityEngine;

public class SurvivorHouseLootRepresentation : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer character;
    [SerializeField]
    private GameObject characterContainer;
    [SerializeField]
    private LootableHouseFeedback houseFeedback;
    [SerializeField]
    private bool supportsNightHouse;
    [SerializeField]
    private GameObject nightLightPrefab;
    [SerializeField]
    private Transform ZombieSpawnsContainer;
    private LootableHouse myHouse;
    private SurvivorLootSpawner lootSpawner;
    private bool occupied = false;
    /// <summary>
    /// The children are searched again on every read.
    /// </summary>
    public InitialLurkingZombieSpawnpoint[] ZombieSpawnPoints => ZombieSpawnsContainer.GetComponentsInChildren<InitialLurkingZombieSpawnpoint>();
    private Action gameManagerCleanupAction;
    public bool SupportsNightHouse => supportsNightHouse;

    private GameObject nightLightInstance;

    private void Start()
    {
        lootSpawner = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorLootSpawner>();
        if (lootSpawner != null)
        {
            lootSpawner.OnDoCleanup += OnDoCleanup;
        }
    }

    private void OnDestroy()
    {
        if (lootSpawner != null)
        {
            lootSpawner.OnDoCleanup -= OnDoCleanup;
        }

        if (myHouse != null)
        {
            myHouse.Looted -= HideSurvivor;
        }
        
        // Removes a DangerTimeStarted handler that is still pending if this object is destroyed
        // first.
        gameManagerCleanupAction?.Invoke();
    }

    private void OnDoCleanup()
    {
        if (occupied == false)
        {
            RemoveAndCleanup();
        }
    }

    public void DisplaySurvivor(CharacterSkinDefinition currentSelectedSkin, LootableHouse currentSelectedHouse)
    {
        occupied = true;
        character.sprite = currentSelectedSkin.CharacterSkin;
        characterContainer.SetActive(true);
        myHouse = currentSelectedHouse;
        myHouse.Looted += HideSurvivor;
        houseFeedback.UseHelpBanner = true;
    }

    public void DisplayNightLight(LootableHouse currentSelectedHouse)
    {
        occupied = true;
        myHouse = currentSelectedHouse;
        houseFeedback.DisplayingBanner = false;
        var raGameManager = RAGameManager.FindInstance();
        DestroyableHouse.DeactivateLootableHouse(currentSelectedHouse);
        raGameManager.DangerTimeStarted += DangerTimeStarted;
        gameManagerCleanupAction = () =>
        {
            if (raGameManager != null)
            {
                raGameManager.DangerTimeStarted -= DangerTimeStarted;
            }
        };
        void DangerTimeStarted()
        {
            // The handler removes itself so it runs only once.
            raGameManager.DangerTimeStarted -= DangerTimeStarted;
            myHouse.gameObject.SetActive(true);
            myHouse = currentSelectedHouse;
            myHouse.Looted += HideLight;
            // Ordering by random keys picks one window at random. If there are no windows, no
            // light is made.
            var randomWindow = houseFeedback.GetComponentInParent<MapGeneration.CompositePrefab>().GetComponentsInChildren<WindowMarker>().OrderBy(t => UnityEngine.Random.Range(0f, 1f)).FirstOrDefault();
            if (randomWindow != null)
            {
                nightLightInstance = Instantiate(nightLightPrefab, randomWindow.transform);
                
            }
        }
        
    }

    private void HideLight(ProgressLootable lootable)
    {
        if (nightLightInstance != null)
            Destroy(nightLightInstance.gameObject);
    }


    private void HideSurvivor(ProgressLootable lootable)
    {
        RemoveAndCleanup();
    }

    /// <summary>
    /// Destroying the object runs OnDestroy, which undoes the subscriptions.
    /// </summary>
    public void RemoveAndCleanup()
    {
        Destroy(characterContainer);
        Destroy(gameObject);
    }
}
