/*
 * Controls the base screen's start and continue buttons. A press goes ahead only when the game is
 * unpaused, the GUI is in the Base state and the survivor truck is at base. The truck's arrive and
 * leave events keep TruckIsInBase current, and GUI state changes show the content only in Base. A
 * valid press is passed to the unequipped warning as a callback, which hides the content, switches
 * to mission selection and raises OnPressed. Start must run to subscribe, and OnDestroy
 * unsubscribes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StartButton : MonoBehaviour
{
    private CharacterPanel characterPanel;

    [SerializeField] private GameObject Content;
    [SerializeField] private Button[] startButtons;

    public Button GetActiveButton()
    {
        // Returns the first start button that is active in the hierarchy and enabled, or null when
        // there is none.
        return startButtons.FirstOrDefault(t => t.isActiveAndEnabled);
    }

    public event Action OnPressed;
    private GUIStateManager guiStateManager;
    private InputInformation inputInformation;
    private UnequippedWarning unequippedWarning;
    private PauseManager pauseManager;

    SurvivorTruck truck;
    /// <summary>
    /// Starts true, so presses work before the truck has raised any event.
    /// </summary>
    public bool TruckIsInBase { get; set; } = true;

    void Start()
    {
        inputInformation = InputInformation.Instance;
        pauseManager = PauseManager.Instance;

        truck = FindObjectOfType<SurvivorTruck>();

        truck.OnArrivedAtBase += this.OnArrivedAtBase;
        truck.OnLeavingBase += this.OnLeavingBase;

        guiStateManager = GUIStateManager.Instance;
        guiStateManager.OnStateChange += OnStateChange;
        unequippedWarning = GetComponent<UnequippedWarning>();
    }

    private bool allowedToPress
    {
        // Pressing counts only in the base state and only while the truck is at base.
        get { return guiStateManager.CurrentState == GUIState.Base && TruckIsInBase; }
    }

    void OnLeavingBase()
    {
        TruckIsInBase = false;
    }

    private void OnArrivedAtBase()
    {
        TruckIsInBase = true;
    }

    private void OnDestroy()
    {
        // Both references are null if the object is destroyed before Start has run.
        if (guiStateManager != null)
            guiStateManager.OnStateChange -= OnStateChange;

        if (truck != null)
        {
            truck.OnArrivedAtBase -= this.OnArrivedAtBase;
            truck.OnLeavingBase -= this.OnLeavingBase;
        }
    }

    public void SetHidden(bool hidden)
    {
        Content.SetActive(!hidden);
    }

    private void OnStateChange(GUIState state)
    {
        // Every state other than Base hides the content, including the MissionSelect state that a
        // press switches to.
        SetHidden(state != GUIState.Base);
    }

    public void HandleFirstWaveStart()
    {
        if (pauseManager.Paused)
            return;

        if (!allowedToPress)
            return;

        // The work is deferred and handed to the warning check as a callback; this handler hides
        // the content before changing state.
        Action callback = () =>
        {
            SetHidden(true);
            startMissionSelection();
            if (OnPressed != null)
                OnPressed();
        };
        unequippedWarning.CheckForWarning(callback);
    }

    public void HandleContinue()
    {
        if (pauseManager.Paused)
            return;

        if (!allowedToPress)
            return;

        // Same as the first-wave handler, except the state changes before the content is hidden.
        Action callback = () =>
        {
            startMissionSelection();
            SetHidden(true);
            if (OnPressed != null)
                OnPressed();
        };
        unequippedWarning.CheckForWarning(callback);
    }

    private static void startMissionSelection()
    {
        GUIStateManager.Instance.ChangeState(GUIState.MissionSelect);
    }
}
