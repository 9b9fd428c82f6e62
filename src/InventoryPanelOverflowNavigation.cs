/*
 * Maps navigation off the edge of an inventory area to other inventory panels through a serialized
 * list of settings. Each setting ties a proxy button to an overflow end, a target panel, whether
 * to start from that panel's last item, and a direction. OverflowFromBeginning and OverflowFromEnd
 * pick the first setting for that end and move focus to the first or last spawned item of its
 * panel; GetOverflowButton and GetOverride let callers find the proxy buttons.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class InventoryPanelOverflowNavigation : MonoBehaviour
{
    [System.Serializable]
    public enum OverflowDirection
    {
        Beginning, End
    }

    [System.Serializable]
    public enum PanelSelectionSetting
    {
        Powers, Items, Characters
    }

    [System.Serializable]
    public struct NavigationSetting
    {
        public Button buttonProxy;
        public PanelSelectionSetting panelToSelect;
        public OverflowDirection overflowDirection;
        public bool selectFromBottom;
        public bool enableOverrideDirection;
        public Direction direction;
    }

    [SerializeField]
    private NavigationSetting[] settings;

    /// <summary>
    /// Gets an overflow button based on the direction.
    /// </summary>
    public Button GetOverflowButton(OverflowDirection direction)
    {
        // Returns the first setting for that end that has a proxy button, the same one
        // HandleProxySelect picks.
        foreach (var navigationSetting in settings)
        {
            if (navigationSetting.overflowDirection == direction && navigationSetting.buttonProxy != null)
            {
                return navigationSetting.buttonProxy;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets an override button for a direction, null if it isnt set.
    /// </summary>
    /// <returns>The override.</returns>
    /// <param name="direction">Direction.</param>
    public Button GetOverride(Direction direction)
    {
        foreach (var navigationSetting in settings)
        {
            // Matches on direction alone, so the first entry with that direction wins and its
            // proxy may be null.
            if (direction != navigationSetting.direction)
            {
                continue;
            }
            return navigationSetting.buttonProxy;

        }
        return null;
    }

    private AbstractInventoryPanel GetPanel(PanelSelectionSetting setting)
    {
        // Panels are fetched through SingletonLookup; an unlisted setting gives null.
        switch (setting)
        {
            case PanelSelectionSetting.Powers:
                return GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotsPanel>();
            case PanelSelectionSetting.Characters:
                return GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterPanel>();
            case PanelSelectionSetting.Items:
                return GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseSlotsPanel>();
            default:
                return null;
        }
    }

    public void OverflowFromBeginning()
    {
        HandleProxySelect(OverflowDirection.Beginning);
    }

    public void OverflowFromEnd()
    {
        HandleProxySelect(OverflowDirection.End);
    }

    private void HandleProxySelect(OverflowDirection overflowDirection)
    {
        // Does nothing outside the in-game UI state.
        if(GameObjectSingleton<GUIStateManager>.Instance.CurrentState != MainSceneState.InGameUIActive)
        {
            return;
        }
        NavigationSetting selection = settings.FirstOrDefault(t => t.overflowDirection == overflowDirection && t.buttonProxy != null);
        // FirstOrDefault yields a default struct with a null proxy when no setting matches, which
        // this check catches.
        if (selection.buttonProxy == null)
        {
            return;
        }
        AbstractInventoryPanel panel = GetPanel(selection.panelToSelect);
        panel.FocusOnWindow();
        // With five spawned items, selectFromBottom targets index 4, otherwise index 0.
        panel.DefferedTryHighlightItem(selection.selectFromBottom ? panel.SpawnedItems.Count - 1 : 0, forceBypass: true);
    }
}
