/*
 * Switches the base screen between a plain base view and a panel view in which the controller
 * focuses one of three inventory panels. The focus methods enter panel view through
 * SetViewingPanels: they hide the food bubble, close the sub panels, swap the two object groups
 * and hide the navigation glyphs. HandleCancel reverses all of that. It runs when the GUI leaves
 * its Base state, when the game pauses, when input is blocked, and every frame in which the
 * joystick is not the active device. Objects in InputBlockers keep the focus methods from entering
 * panel view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ControllerBaseNavigation : MonoBehaviour
{
    /// <summary>
    /// Setting this only changes the flag; no objects are shown or hidden, so the next HandleCancel
    /// or focus call acts on the flag as given.
    /// </summary>
    public bool ViewingPanels
    {
        get => viewingPanels;
        set => viewingPanels = value;
    }
    /// <summary>
    /// Only assigning a new set triggers RefreshState; adding to or removing from the existing set
    /// through the getter changes the blocked state without refreshing glyphs.
    /// </summary>
    public HashSet<Object> InputBlockers
    {
        get => inputBlockers;
        set
        {
            inputBlockers = value; 
            RefreshState();
        }
    }
    private bool inputBlocked => inputBlockers.Count > 0;

    /// <summary>
    /// Starts true so that the HandleCancel call in Awake passes its guard and puts the scene into
    /// the base layout.
    /// </summary>
    private bool viewingPanels = true;
    private HashSet<Object> inputBlockers = new HashSet<Object>();

    [SerializeField]
    private AbstractInventoryPanel[] panels;

    [SerializeField]
    private AbstractInventoryPanel[] subPanels;

    [SerializeField]
    private GameObject[] navigationGlyphs;
    [SerializeField]
    private GameObject[] HideOnVieingPanels;

    [SerializeField]
    private GameObject ShowOnVieingPanels;

    private InputInformation inputInformation;
    private GUIStateManager guiStateManager;
    private FoodForecastInfoBubble foodBubble;
    private PauseManager pauseManager;
    private int panelIndex;
    /// <summary>
    /// Set only when entering panel view hides the food bubble, so HandleCancel refreshes the
    /// bubble only after a panel visit.
    /// </summary>
    private bool shouldRefreshFoodBubble = false;

    private void Awake()
    {
        foodBubble = FindObjectOfType<FoodForecastInfoBubble>();
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnGuiStateChange;
        pauseManager = GameObjectSingleton<PauseManager>.Instance;
        pauseManager.OnPauseStateChanged += OnPauseStateChanged;
        HandleCancel();
    }

    private void OnDestroy()
    {
        // Guards against unsubscribing when Awake stopped before these references were set.
        if (guiStateManager != null)
        {
            guiStateManager.OnStateChange -= OnGuiStateChange;
        }

        if (pauseManager != null)
        {
            pauseManager.OnPauseStateChanged -= OnPauseStateChanged;
        }
    }

    private void RefreshState() => OnGuiStateChange(guiStateManager.CurrentState);

    /// <summary>
    /// Unblocked, in Base state the glyphs are shown and any panel view is kept; in any other state
    /// panel view is cancelled and the glyphs are hidden.
    /// </summary>
    private void OnGuiStateChange(GUIState state)
    {
        bool forceShow = state == GUIState.Base;
        // While blocked, panel view is always cancelled and the food bubble hidden, whatever the
        // GUI state.
        if (inputBlocked)
        {
            SetGlyphs(forceShow);
            HandleCancel();

            //hide food bubble
            if (foodBubble != null)
            {
                foodBubble.Hide();
            }

            return;
        }

        if (!forceShow)
        {
            HandleCancel();
        }
        
        SetGlyphs(forceShow);
    }
    private void OnPauseStateChanged(bool paused)
    {
        if (paused)
        {
            HandleCancel();
        }
    }

    /// <summary>
    /// Returns early outside panel view, so repeated calls from Update or events cost nothing and
    /// do not re-toggle objects.
    /// </summary>
    public void HandleCancel()
    {
        if (!viewingPanels)
        {
            return;
        }
        
        SetGlyphs(true);
        // Clears the UI selection so that no panel element keeps controller focus after leaving
        // panel view.
        EventSystem.current.SetSelectedGameObject(null);
        viewingPanels = false;

        foreach (GameObject o in HideOnVieingPanels)
        {
            o.SetActive(true);
        }

        ShowOnVieingPanels.SetActive(false);

        // While blocked, the bubble is not refreshed and the flag stays set.
        if (!inputBlocked)
        {
            if (foodBubble != null && shouldRefreshFoodBubble)
            {
                foodBubble.RefreshBubble();
            }
            shouldRefreshFoodBubble = false;
        }
    }

    /// <summary>
    /// All three focus methods share the same guards and differ only in the panel index; panels
    /// needs at least three entries: power, item and character in that order.
    /// </summary>
    public void FocusOnPowerPanel()
    {
        if (viewingPanels)
        {
            return;
        }
        if (pauseManager.Paused)
        {
            return;
        }
        if (inputBlocked)
        {
            return;
        }
     
        SetViewingPanels();
        panels[0].FocusOnWindow();
    }

    public void FocusOnItemPanel()
    {
        if (viewingPanels)
        {
            return;
        }
        if (pauseManager.Paused)
        {
            return;
        }
        if (inputBlocked)
        {
            return;
        }
        
        SetViewingPanels();
        panels[1].FocusOnWindow();
    }

    public void FocusOnCharacterPanel()
    {
        if (viewingPanels)
        {
            return;
        }
        if (pauseManager.Paused)
        {
            return;
        }
        if (inputBlocked)
        {
            return;
        }
        
        SetViewingPanels();
        panels[2].FocusOnWindow();
    }

    /// <summary>
    /// Marks the bubble for refresh before hiding it, so HandleCancel can restore it when panel
    /// view ends.
    /// </summary>
    private void SetViewingPanels() {
        shouldRefreshFoodBubble = true;

        //hide food bubble
        if (foodBubble != null) {
            foodBubble.Hide();
        }

        foreach (var panel in subPanels) {
            panel.ClosePanel(false);
        }

        foreach (GameObject o in HideOnVieingPanels) {
            o.SetActive(false);
        }

        ShowOnVieingPanels.SetActive(true);

        viewingPanels = true;
        SetGlyphs(false);
    }

    private void SetGlyphs(bool show) {
        foreach (GameObject glyph in navigationGlyphs) {
            glyph.SetActive(show);
        }
    }

    /// <summary>
    /// Leaves panel view as soon as the player switches to mouse or keyboard.
    /// </summary>
    private void Update() {
        if (viewingPanels && !inputInformation.UsingJoystick) {
            HandleCancel();
        }
    }
}
