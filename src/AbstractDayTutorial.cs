using System.Linq;
using UnityEngine;

/// <summary>
/// A map day of the tutorial. Its hooks run only while the tutorial is active and in this day's
/// stage: when the wave starts, when the truck has unloaded the squad on the map and when all the
/// day's objectives are complete. Hints pause the game until the teacher bubble is clicked away.
/// </summary>
public abstract class AbstractDayTutorial : MonoBehaviour
{
    protected RAGameManager gameManager;
    protected SurvivorTruck truck;
    protected TeacherBubble teacherBubble;
    protected ZoomToBase zoom;

    private bool finished;
    private bool waitingForObjectives;

    protected abstract bool IsCorrectMission { get; }

    protected abstract void WaveStartImpl();

    protected abstract void AllObjectivesCompleteImpl();

    protected abstract void CharactersUnloadedImpl();

    private bool IsActive
    {
        get
        {
            TutorialManager tutorialManager = GameObjectSingleton<TutorialManager>.Instance;
            return !finished && tutorialManager.Active && IsCorrectMission;
        }
    }

    protected virtual void Start()
    {
        SingletonLookup lookup = GameObjectSingleton<SingletonLookup>.Instance;
        gameManager = RAGameManager.FindInstance();
        truck = lookup.InstanceOfType<SurvivorTruck>();
        teacherBubble = lookup.InstanceOfType<TeacherBubble>();
        zoom = lookup.InstanceOfType<ZoomToBase>();

        if (gameManager != null)
        {
            gameManager.WaveStarted += OnWaveStarted;
            gameManager.WaveWon += OnWaveEnded;
        }
        if (truck != null)
        {
            truck.OnStartedUnloadingCharacters += OnCharactersUnloaded;
        }
    }

    protected virtual void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= OnWaveStarted;
            gameManager.WaveWon -= OnWaveEnded;
        }
        if (truck != null)
        {
            truck.OnStartedUnloadingCharacters -= OnCharactersUnloaded;
        }
        if (GameObjectSingleton<PauseManager>.Instance != null)
        {
            GameObjectSingleton<PauseManager>.Instance.RemovePauseRequest(this);
        }
    }

    private void OnWaveStarted(int wave)
    {
        if (!IsActive)
        {
            return;
        }
        waitingForObjectives = true;
        WaveStartImpl();
    }

    private void OnWaveEnded(int wave)
    {
        waitingForObjectives = false;
    }

    private void OnCharactersUnloaded()
    {
        // The truck also unloads at the base; only the unloading on the map of a running day counts.
        if (!IsActive || gameManager == null || !gameManager.WaveInfo.IsWaveRunning)
        {
            return;
        }
        CharactersUnloadedImpl();
    }

    private void Update()
    {
        if (!waitingForObjectives || !IsActive)
        {
            return;
        }
        MissionBasedObjectiveSysten objectiveSystem = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MissionBasedObjectiveSysten>();
        if (objectiveSystem == null || objectiveSystem.CurrentObjectives == null)
        {
            return;
        }
        var objectives = objectiveSystem.CurrentObjectives.ToArray();
        if (objectives.Length == 0 || !objectives.All(o => o.Completed))
        {
            return;
        }
        waitingForObjectives = false;
        // The day's work is done: the back-to-truck buttons, off since the wave started, come back.
        foreach (var button in truck.GetComponentsInChildren<BackToTruckButton>(true))
        {
            button.ForceDisabled = false;
            button.ForceRefresh();
        }
        AllObjectivesCompleteImpl();
    }

    protected void Pause()
    {
        GameObjectSingleton<PauseManager>.Instance.RequestPause(this);
    }

    /// <summary>
    /// Hides the teacher, gives the camera back to the player and lifts the hint's pause.
    /// </summary>
    protected void CloseHintAndResumeGame()
    {
        if (teacherBubble != null)
        {
            teacherBubble.Hide();
        }
        if (zoom != null)
        {
            zoom.RestorePanning();
        }
        GameObjectSingleton<PauseManager>.Instance.RemovePauseRequest(this);
    }

    /// <summary>
    /// This day's script is over: none of its hooks runs again.
    /// </summary>
    protected void FlagTutorialAsFinished()
    {
        finished = true;
        waitingForObjectives = false;
    }
}
