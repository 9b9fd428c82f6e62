/*
 * Lets the player toggle their own pause during gameplay with the temporary-pause button,
 * registering this component as a pause request with PauseManager. The toggle is armed only when
 * the truck starts unloading characters while the GUI is in the Game state. Leaving the Game
 * state, winning a wave, finishing the game or being destroyed all force the toggle off, withdraw
 * the request and disarm it until the next unloading. Every change is reported through
 * OnPauseStateChanged.
 */
using System;
using UnityEngine;

public class TemporaryPause : MonoBehaviour
{
    /// <summary>
    /// This handles what happens when the pause button is pressed.
    /// This button allows for temporary pausing. If the game is unpaused
    /// through this, it will become unpaused as soon as the pause button is
    /// released and active as soon as the player is unpaused for other reasons
    /// (e.g. opened the pause menu etc.
    /// </summary>
    private readonly int pauseButtonKey = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.TempPause);
    private PauseManager pauseManager;

    InputInformation inputInformation;

    GUIStateManager guiStateManager;
    SurvivorTruck truck;

    RAGameManager gameManager;

    bool ableToActivate;
    bool pauseActive;
    public bool PauseActive { get { return pauseActive; } }


    public event Action<bool> OnPauseStateChanged;

    void Start()
    {
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        pauseManager = GameObjectSingleton<PauseManager>.Instance;
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnGuiStateChange;

        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWon += this.WaveWon;
        gameManager.GameFinished += this.GameFinished;

        truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        truck.OnStartedUnloadingCharacters += this.OnStartedUnloadingCharacters;

        // Applying the current state once means a start outside Game begins deactivated.
        OnGuiStateChange(guiStateManager.CurrentState);
    }


    private void OnDestroy()
    {
        if (guiStateManager != null)
            guiStateManager.OnStateChange -= OnGuiStateChange;

        if (truck != null)
        {
            truck.OnStartedUnloadingCharacters -= this.OnStartedUnloadingCharacters;
        }

        if (gameManager != null)
        {
            gameManager.WaveWon -= this.WaveWon;
            gameManager.GameFinished -= this.GameFinished;
        }

        // Withdraws this component's pause request so it does not outlive the component.
        ForceDeactivate();

    }

    private void OnStartedUnloadingCharacters()
    {
        // Unloading outside the Game state leaves the toggle disarmed.
        if (guiStateManager.CurrentState == GUIState.Game)
            ableToActivate = true;
    }

    private void WaveWon(int wave)
    {
        ForceDeactivate();
    }

    private void GameFinished(bool win)
    {
        ForceDeactivate();
    }

    private void OnGuiStateChange(GUIState state)
    {
        if (state != GUIState.Game)
        {
            ForceDeactivate();
        }
    }

    private void ForceDeactivate()
    {
        ableToActivate = false;
        // Null if the object is destroyed before Start has run.
        if (pauseManager != null)
            pauseManager.RemovePauseRequest(this);
        pauseActive = false;

        // Raised even when nothing was active, so listeners receive false on every forced reset.
        if (OnPauseStateChanged != null)
            OnPauseStateChanged(pauseActive);
    }

    void Update()
    {
        // Each press flips the state: the first requests a pause, the next removes it.
        if (ableToActivate && inputInformation.GetButtonDown(pauseButtonKey, false))
        {
            if (pauseActive)
            {
                pauseManager.RemovePauseRequest(this);
                pauseActive = false;
            }
            else
            {
                pauseManager.RequestPause(this);
                pauseActive = true;
            }

            if (OnPauseStateChanged != null)
                OnPauseStateChanged(pauseActive);
        }
    }
}
