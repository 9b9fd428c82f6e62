/*
 * Handles the switch between day and night around the truck. When a wave is won, it zooms to the
 * truck. In the tutorial bus breakdown state, it makes the night permanent and prepares the same
 * wave again; otherwise the truck drives to base, the game may end as won, and the survivors are
 * returned. The night animators get daytime set to false at danger time and to true when the truck
 * arrives at base.
 */
using System;
using UnityEngine;

public class NightMode : MonoBehaviour
{
    private SurvivorTruckDispatcher dispatcher;
    [SerializeField] private ZoomToBase cam;
    private Transform[] characters;
    [SerializeField] private float duration;
    [SerializeField] private GameBalanceTempToPermTransition gameBalanceTempToPermTransition;
    public bool IsNight { get; private set; }
    private RAGameManager gameManager;
    [SerializeField] private Animator[] nightSpriteAnimators;
    [SerializeField] private SurvivorTruck truck;

    public void SetPermanentNight()
    {
        foreach (var item in nightSpriteAnimators)
        {
            item.SetBool("permanentNight", true);
            item.SetBool("daytime", false);
        }
    }

    public Animator[] NightSpriteAnimators { get => nightSpriteAnimators; set => nightSpriteAnimators = value; }

    private void Start()
    {
        dispatcher = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruckDispatcher>();
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWon += EnableNightMode;
        gameManager.DangerTimeStarted += OnDangerTimeStarted;
        gameBalanceTempToPermTransition.TransitionFinished += displayNightModeUI;
        truck.OnArrivedAtBase += OnReturn;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveWon -= EnableNightMode;
            gameManager.DangerTimeStarted -= OnDangerTimeStarted;
        }
        if (gameBalanceTempToPermTransition != null)
        {
            gameBalanceTempToPermTransition.TransitionFinished -= displayNightModeUI;
        }
        if (truck != null)
        {
            truck.OnArrivedAtBase -= OnReturn;
        }
    }

    private void OnReturn()
    {
        DisableNightMode();
    }

    private void OnDangerTimeStarted()
    {
        // During a final wave, the animators are left unchanged at danger time.
        if (gameManager.DayProgress is FinalWaveProgress)
        {
            return;
        }
        foreach (var item in nightSpriteAnimators)
        {
            item.SetBool("daytime", false);
        }
    }

    public void EnableNightMode(int waveNum)
    {
        // Pausing is disabled from here on; this class never re-enables it.
        GameObjectSingleton<PauseManager>.Instance.DisabledPausing = true;
        Transform target = truck.transform;
        cam.ZoomToAndLock(target, () =>
        {
            TutorialManager tutorialManager = GameObjectSingleton<TutorialManager>.Instance;
            if (tutorialManager.Active && tutorialManager.currentState == TutorialState.BusBreakdown)
            {
                SetPermanentNight();
                GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseOverlayController>().SetPermanentNight();
                gameBalanceTempToPermTransition.ClaimTemporaryBalance();
                gameManager.WaveCleanup.SecureLiveGame(0);
                // Prepares the same wave number again instead of moving the truck, after the
                // balance is claimed and the game is secured.
                gameManager.PrepareWave(gameManager.WaveInfo.WaveNumber);
            }
            else
            {
                truck.StartMovingToBase(() =>
                {
                    // If the game was won, the survivor return and the mission finish are skipped.
                    if (GameObjectSingleton<GameWinTrigger>.Instance.CheckAndTriggerGameWon())
                    {
                        return;
                    }
                    // Empty: nothing extra happens when the escape completes.
                    Action onEscapeComplete = () => {
                    };
                    Action onCompleteShrinking = () =>
                    {
                        gameBalanceTempToPermTransition.ClaimTemporaryBalance();
                        gameManager.WaveCleanup.SecureLiveGame(0);
                        gameManager.MarkMissionFinished();
                        MapGeneration.MapGenerationCoordinator gen = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MapGeneration.MapGenerationCoordinator>();
                        if (gen != null)
                        {
                            // The old map is cleaned up without being rendered. The coordinator
                            // lookup may return null, which is tolerated here.
                            gen.CleanupOldMap(renderOldMap: false);
                        }
                    };
                    Action<Action> onReturnBase = (callback) =>
                    {
                        // The truck is placed at the base before the dispatcher's callback
                        // continues its sequence.
                        truck.SpawnInBase();
                        callback.Invoke();
                    };
                    dispatcher.ReturnSurvivors(onReturnBase, onEscapeComplete, onCompleteShrinking);
                });
            }
        });
    }

    private void displayNightModeUI()
    {
        StartNightCrafting();
    }

    public void StartNightCrafting()
    {
        IsNight = true;
        var usableManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<UsableManager>();
        // UnityEngine.Object's bool conversion is false for a missing or destroyed manager, so
        // deactivation is skipped in that case.
        if (usableManager)
            usableManager.DeactivateAllUsables();
    }

    public void DisableNightMode()
    {
        foreach (var item in nightSpriteAnimators)
        {
            // Only daytime is set; permanentNight, once set by SetPermanentNight, stays true.
            item.SetBool("daytime", true);
        }
        IsNight = false;
    }
}
