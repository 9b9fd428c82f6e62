using System.Collections.Generic;

/// <summary>
/// Runs the game events of the chosen missions: an added event is selected at once, started when
/// the next wave starts and cleaned up when that wave is won or the game ends.
/// </summary>
public class GameEventManager : GameObjectSingleton<GameEventManager>
{
    private readonly List<AbstractGameEvent> pendingEvents = new List<AbstractGameEvent>();
    private readonly List<AbstractGameEvent> runningEvents = new List<AbstractGameEvent>();

    private RAGameManager gameManager;

    protected override bool dontDestroyOnLoad => false;

    public IEnumerable<AbstractGameEvent> RunningEvents => runningEvents;

    private void Start()
    {
        subscribe();
    }

    public void AddEvent(AbstractGameEvent gameEvent)
    {
        if (gameEvent == null)
            return;
        subscribe();
        pendingEvents.Add(gameEvent);
        gameEvent.SelectEvent();
    }

    private void subscribe()
    {
        if (gameManager != null)
            return;
        gameManager = RAGameManager.FindInstance();
        if (gameManager == null)
            return;
        gameManager.WaveStarted += OnWaveStarted;
        gameManager.WaveWon += OnWaveWon;
        gameManager.GameFinished += OnGameFinished;
    }

    private void OnWaveStarted(int wave)
    {
        // Copied first, because starting an event may add further events.
        var toStart = pendingEvents.ToArray();
        pendingEvents.Clear();
        foreach (var gameEvent in toStart)
        {
            runningEvents.Add(gameEvent);
            gameEvent.StartEvent();
        }
    }

    private void OnWaveWon(int wave)
    {
        cleanupRunningEvents();
    }

    private void OnGameFinished(bool won)
    {
        cleanupRunningEvents();
        pendingEvents.Clear();
    }

    private void cleanupRunningEvents()
    {
        var toCleanup = runningEvents.ToArray();
        runningEvents.Clear();
        foreach (var gameEvent in toCleanup)
        {
            gameEvent.CleanupEvent();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (gameManager != null)
        {
            gameManager.WaveStarted -= OnWaveStarted;
            gameManager.WaveWon -= OnWaveWon;
            gameManager.GameFinished -= OnGameFinished;
        }
    }
}
