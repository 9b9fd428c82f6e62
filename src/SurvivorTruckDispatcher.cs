using System;
using System.Collections;
using MapGeneration;
using UnityEngine;

/// <summary>
/// Sends the truck with the squad from the base to the new map when a wave is prepared, and brings
/// it back at the end of the day. The map change happens behind the loading screen; the wave starts
/// once the map is done and the truck has appeared on it.
/// </summary>
public class SurvivorTruckDispatcher : MonoBehaviour
{
    [SerializeField]
    private float mapWaitTimeout = 10f;

    private RAGameManager gameManager;
    private SurvivorTruck truck;
    private MapGenerationCoordinator mapGenerator;

    private int mapDoneFrame = -1;

    public bool IsDispatching { get; private set; }
    public bool IsReturning { get; private set; }

    public event Action OnStartedDispatching;
    public event Action OnFinishedDispatching;
    public event Action OnStartedReturning;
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
        if (mapGenerator != null)
        {
            mapGenerator.MapDoneLoading += OnMapDoneLoading;
        }
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave -= OnBeginPrepareWave;
        }
        if (mapGenerator != null)
        {
            mapGenerator.MapDoneLoading -= OnMapDoneLoading;
        }
    }

    private void OnMapDoneLoading()
    {
        mapDoneFrame = Time.frameCount;
    }

    private void OnBeginPrepareWave(int waveNumber)
    {
        if (IsDispatching)
        {
            return;
        }
        StartCoroutine(Dispatch(waveNumber, Time.frameCount));
    }

    private IEnumerator Dispatch(int waveNumber, int prepareFrame)
    {
        IsDispatching = true;
        OnStartedDispatching?.Invoke();

        if (truck != null && truck.IsInBase)
        {
            bool leftBase = false;
            truck.LeaveBase(() => leftBase = true);
            yield return new WaitUntil(() => leftBase);
        }

        bool arrived = false;
        GameObjectSingleton<TransitionManager>.Instance.RegisterActionForLoadingScreen(done =>
        {
            StartCoroutine(WaitForMap(prepareFrame, () =>
            {
                gameManager.StartWave(waveNumber);
                Transform entryPoint = mapGenerator != null ? mapGenerator.SurvivorSpawnPoint : null;
                if (truck != null)
                {
                    truck.AppearOnMap(entryPoint);
                }
                arrived = true;
                done();
            }));
        });
        yield return new WaitUntil(() => arrived);

        IsDispatching = false;
        OnFinishedDispatching?.Invoke();
    }

    /// <summary>
    /// Waits until the map generator reports a map done since the wave was prepared (or for the
    /// time-out, when there is no generator to wait for).
    /// </summary>
    private IEnumerator WaitForMap(int prepareFrame, Action onMapReady)
    {
        float waited = 0f;
        while (mapGenerator != null && mapDoneFrame < prepareFrame && waited < mapWaitTimeout)
        {
            waited += Time.unscaledDeltaTime;
            yield return null;
        }
        onMapReady();
    }

    /// <summary>
    /// Brings the squad home behind the loading screen: once the screen covers everything the day is
    /// closed (onCompleteShrinking), then onReturnBase puts the truck in the base and calls back to
    /// let the screen open again.
    /// </summary>
    public void ReturnSurvivors(Action<Action> onReturnBase, Action onEscapeComplete, Action onCompleteShrinking)
    {
        IsReturning = true;
        OnStartedReturning?.Invoke();
        onEscapeComplete?.Invoke();

        GameObjectSingleton<TransitionManager>.Instance.RegisterActionForLoadingScreen(done =>
        {
            onCompleteShrinking?.Invoke();
            Action finish = () =>
            {
                IsReturning = false;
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
