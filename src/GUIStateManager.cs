/*
 * Holds the current GUI state and broadcasts every change through OnStateChange. On Start it
 * subscribes to the game manager, so a started wave switches to Game and a finished mission
 * returns to Base. It then forces the Base state so listeners get an initial value, and OnDestroy
 * removes the game manager subscriptions.
 */
using System;

public class GUIStateManager : GameObjectSingleton<GUIStateManager>
{
    RAGameManager gameManager;

    public event Action<GUIState> OnStateChange;

    public GUIState CurrentState { get; private set; }

    private StartButton startButton;

    protected override Boolean dontDestroyOnLoad { get { return false; } }

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.WaveStarted += WaveStarted;
            gameManager.MissionFinished += ReturnToBase;
        }

        ChangeState(GUIState.Base);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (gameManager != null)
        {
            gameManager.WaveStarted -= WaveStarted;
            gameManager.MissionFinished -= ReturnToBase;
        }
    }

    public void ChangeState(GUIState state)
    {
        CurrentState = state;
        // The null check only skips raising the event when nobody has subscribed; CurrentState is
        // updated either way.
        if (OnStateChange != null)
        {
            OnStateChange(CurrentState);
        }
    }

    void ReturnToBase()
    {
        ChangeState(GUIState.Base);
    }

    void WaveStarted(Int32 wave)
    {
        ChangeState(GUIState.Game);
    }
}
