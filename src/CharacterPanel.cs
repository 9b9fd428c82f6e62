/*
 * Builds one portrait per alive survivor on Start and again whenever spawning finishes, rebuilding
 * from scratch each time. Behaviour follows the GUI state. In the base, selecting a portrait gives
 * it a permanent highlight, remembers it, and opens the weapon inventory for that survivor;
 * ReHighlightCharacter later returns the focus. Outside the base, selecting zooms to the survivor,
 * and leaving the base drops the highlight. Weapon icons on portraits show only in the base.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row of portraits of the team's survivors. In the base, selecting a portrait opens the weapon
/// inventory for that survivor; in the game it zooms to the survivor.
/// </summary>
public class CharacterPanel : AbstractInventoryPanel
{
    private SurvivorManager survivorManager;
    private GUIStateManager guiStateManager;
    private WeaponInventoryPanel weaponInventoryPanel;
    /// <summary>
    /// At most one portrait carries the permanent highlight. It is cleared whenever that highlight
    /// is removed or the portraits are rebuilt.
    /// </summary>
    private CharacterPortrait selectingPortrait;

    public override void GetInfoBubble()
    {
        InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterInfoBubble>();
    }

    protected override void Awake()
    {
        base.Awake();
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        // Subscribed in Awake and removed in OnDestroy, so a destroyed panel receives no further
        // events.
        survivorManager.FinishedSpawning += OnFinishedSpawning;
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnStateChange;
        weaponInventoryPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WeaponInventoryPanel>();
    }

    protected override void Start()
    {
        base.Start();
        UpdateSurvivors();
    }

    private void OnDestroy()
    {
        if (survivorManager != null)
        {
            survivorManager.FinishedSpawning -= OnFinishedSpawning;
        }

        if (guiStateManager != null)
        {
            guiStateManager.OnStateChange -= OnStateChange;
        }
    }

    private void OnFinishedSpawning(IEnumerable<CharacterBehaviour> survivors)
    {
        UpdateSurvivors();
    }

    private void OnStateChange(GUIState state)
    {
        // The cast skips any spawned icon that is not a CharacterPortrait.
        foreach (AbstractSelectableIcon item in spawnedItems)
        {
            (item as CharacterPortrait)?.ShowWeapon(state == GUIState.Base);
        }

        if (state != GUIState.Base)
        {
            RemoveHighlightFromSelectingPortrait();
        }
        else
        {
            // Only set on entering the base; leaving it does not turn SelectableChildren off here.
            SelectableChildren = true;
        }
    }

    /// <summary>
    /// Portraits are destroyed and respawned, so held portrait references go stale here.
    /// </summary>
    public void UpdateSurvivors()
    {
        selectingPortrait = null;
        // Clearing must come before populating, otherwise old and new portraits would sit side by
        // side.
        CleanUpAllChildren();
        PopulateWithItems();
    }

    public override void PopulateWithItems()
    {
        bool inBase = guiStateManager != null && guiStateManager.CurrentState == GUIState.Base;
        foreach (CharacterBehaviour survivor in survivorManager.AliveSurvivorsInTeam)
        {
            // The prefab must carry a CharacterPortrait; otherwise the cast gives null and the
            // next line fails.
            var portrait = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity, content) as CharacterPortrait;
            portrait.SetCharacter(survivor);
            portrait.ShowWeapon(inBase);
            spawnedItems.Add(portrait);
        }

        // Navigation is built after all portraits exist, so every neighbour link can be set.
        SetupUnityNavigation();
    }

    public override void DisplayBubbleForHighlightedItem()
    {
        // Relies on the highlighted item being a portrait and the bubble found in GetInfoBubble
        // being a CharacterInfoBubble.
        var portrait = highlightedItem as CharacterPortrait;
        var bubble = InfoBubble as CharacterInfoBubble;
        bubble.SetTarget(portrait.bubbleAnchorPoint.position);
        bubble.SetCachedInformation(portrait);
    }

    public override void SelectItem(AbstractSelectableIcon item)
    {
        var portrait = item as CharacterPortrait;
        if (portrait == null || portrait.CharacterReference == null)
        {
            return;
        }

        if (guiStateManager.CurrentState == GUIState.Base)
        {
            // The old highlight goes first, so only one portrait stays permanently highlighted.
            RemoveHighlightFromSelectingPortrait();
            highlightedItem = item;
            selectingPortrait = portrait;
            selectingPortrait.SetPermanentHighlight();
            weaponInventoryPanel.OpenPanelForCharacter(portrait);
        }
        else
        {
            portrait.ZoomToCharacter();
        }

        // The base handling runs in both states, after the state-specific work.
        base.SelectItem(item);
    }

    /// <summary>
    /// Gives the focus back to a portrait after the weapon inventory closed; the focus is not moved
    /// while a tutorial bubble is open or when the mouse is in use.
    /// </summary>
    public void ReHighlightCharacter(CharacterPortrait portrait)
    {
        // The highlight is always cleared, even when one of the checks below leaves the focus
        // where it is.
        RemoveHighlightFromSelectingPortrait();
        if (portrait == null)
        {
            return;
        }

        var teacherBubble = FindObjectOfType<TeacherBubble>();
        if (teacherBubble != null && teacherBubble.IsExpanded)
        {
            return;
        }

        if (!GameObjectSingleton<InputInformation>.Instance.UsingMouse)
        {
            portrait.MyButton.Select();
        }
    }

    private void RemoveHighlightFromSelectingPortrait()
    {
        if (selectingPortrait != null)
        {
            selectingPortrait.RemovePermanentHighlight();
        }

        selectingPortrait = null;
    }
}
