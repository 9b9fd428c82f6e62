using System;
using System.Collections;
using MapGeneration;
using UnityEngine;

/// <summary>
/// Sends the truck with the squad from the base to the new map when a wave is prepared, and brings
/// it back at the end of the day. The map of the selected mission is generated behind the loading
/// screen; the wave starts once it stands and the truck has appeared on it.
/// </summary>
public class SurvivorTruckDispatcher : MonoBehaviour
{
    private RAGameManager gameManager;
    private SurvivorTruck truck;
    private MapGenerationCoordinator mapGenerator;
    private ZoomToBase cam;

    public bool IsDispatching { get; private set; }

    public event Action OnFinishedDispatching;
    public event Action OnFinishedReturning;

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave += OnBeginPrepareWave;
        }
        truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        mapGenerator = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MapGenerationCoordinator>();
        cam = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ZoomToBase>();
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave -= OnBeginPrepareWave;
        }
    }

    private void OnBeginPrepareWave(int waveNumber)
    {
        if (IsDispatching)
        {
            return;
        }
        StartCoroutine(Dispatch(waveNumber));
    }

    private IEnumerator Dispatch(int waveNumber)
    {
        IsDispatching = true;

        if (truck != null && truck.IsInBase)
        {
            bool leftBase = false;
            truck.LeaveBase(() => leftBase = true);
            yield return new WaitUntil(() => leftBase);
        }

        bool arrived = false;
        GameObjectSingleton<TransitionManager>.Instance.RegisterActionForLoadingScreen(done =>
        {
            Action onMapReady = () =>
            {
                cam?.LockToMap();
                gameManager.StartWave(waveNumber);
                Transform entryPoint = mapGenerator != null ? mapGenerator.SurvivorSpawnPoint : null;
                if (truck != null)
                {
                    // The map view stays locked while the truck drives in, and is free to pan once the squad is out.
                    truck.AppearOnMap(entryPoint, () => cam?.SetFreeMap());
                }
                arrived = true;
                done();
            };
            // A truck still on the map (the bus broke down) starts the wave on the map it stands on.
            if (mapGenerator != null && (truck == null || !truck.IsOnMap))
            {
                mapGenerator.GenerateMap(onMapReady);
            }
            else
            {
                onMapReady();
            }
        });
        yield return new WaitUntil(() => arrived);

        IsDispatching = false;
        OnFinishedDispatching?.Invoke();
    }

    /// <summary>
    /// Brings the squad home behind the loading screen: once the screen covers everything the day is
    /// closed (onCompleteShrinking), then onReturnBase puts the truck in the base and calls back to
    /// let the screen open again.
    /// </summary>
    public void ReturnSurvivors(Action<Action> onReturnBase, Action onEscapeComplete, Action onCompleteShrinking)
    {
        onEscapeComplete?.Invoke();

        GameObjectSingleton<TransitionManager>.Instance.RegisterActionForLoadingScreen(done =>
        {
            onCompleteShrinking?.Invoke();
            cam?.LockToBase();
            Action finish = () =>
            {
                done();
                OnFinishedReturning?.Invoke();
            };
            if (onReturnBase != null)
            {
                onReturnBase(finish);
            }
            else
            {
                if (truck != null)
                {
                    truck.SpawnInBase();
                }
                finish();
            }
        });
    }
}
