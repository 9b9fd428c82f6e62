/*
 * Awake hooks up the toggle and joins the nearest shared toggle group. Start finds the
 * UsableManager, listens for deselection, and picks the first usable of the category. Turning the
 * toggle on arms the current usable, and turning it off deactivates it. The manager's
 * CurrentActiveUsable is treated as the truth, and the toggle is set back without notification
 * whenever it disagrees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Portrait of a basic power category (for example the heals): shows the usable chosen for the
/// category, arms it while its toggle is on, and opens the selector to choose another usable of the
/// category.
/// </summary>
public class BasicPowerCategoryPortrait : MonoBehaviour
{
    [Serializable]
    public class UsableCategory
    {
        public string categoryName;
        [SerializeField] private Usable[] usables = new Usable[0];

        /// <summary>
        /// Null entries in the serialized array are skipped, so FirstOrDefault yields null for an
        /// empty category.
        /// </summary>
        public IEnumerable<Usable> Usables => usables.Where(t => t != null);
    }

    public Toggle toggle;

    [SerializeField] private UsableCategory category = new UsableCategory();
    [SerializeField] private Image iconImage;

    private UsableFromCategorySelector selector;
    private UsableManager usableManager;
    private Usable currentUsable;

    public UsableCategory CurrentCategory => category;

    private void Awake()
    {
        selector = GetComponentInChildren<UsableFromCategorySelector>(true);
        if (toggle != null)
        {
            toggle.onValueChanged.AddListener(OnToggleChanged);
            // A toggle with no group of its own joins the nearest parent's group, so only one
            // portrait in that group can be on. IgnoreUsableGrouping opts a portrait out.
            if (toggle.group == null && GetComponent<IgnoreUsableGrouping>() == null)
            {
                var grouping = GetComponentInParent<UsablesToggleGroup>();
                if (grouping != null)
                {
                    toggle.group = grouping.GetToggleGroup();
                }
            }
        }
    }

    private void Start()
    {
        usableManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<UsableManager>();
        if (usableManager != null)
        {
            usableManager.UsableDeselected += OnUsableDeselected;
        }

        // Keeps a usable set before Start, for example by the selector, instead of overwriting it
        // with the default.
        if (currentUsable == null)
        {
            SetUsable(category.Usables.FirstOrDefault());
        }
    }

    private void OnDestroy()
    {
        if (toggle != null)
        {
            toggle.onValueChanged.RemoveListener(OnToggleChanged);
        }

        if (usableManager != null)
        {
            usableManager.UsableDeselected -= OnUsableDeselected;
        }
    }

    public void SetUsable(Usable usable)
    {
        // Must be computed before currentUsable is replaced, because it compares against the old
        // usable.
        var wasArmed = usableManager != null && currentUsable != null && usableManager.CurrentActiveUsable == currentUsable;
        currentUsable = usable;

        if (iconImage != null && usable != null)
        {
            iconImage.sprite = usable.Meta.activeSprite;
        }

        // A swap while the old usable was armed arms the new one instead.
        if (wasArmed && usable != null)
        {
            usable.Selected();
        }
    }

    public void OpenSelector()
    {
        if (selector != null)
        {
            selector.OpenPanelForCategory(this);
        }
    }

    private void OnToggleChanged(bool isOn)
    {
        if (currentUsable == null)
        {
            // Without a usable the toggle cannot stay on. WithoutNotify keeps this handler from
            // running again.
            toggle.SetIsOnWithoutNotify(false);
            return;
        }

        if (usableManager == null)
        {
            // Looked up here too, in case the toggle changes before Start has run.
            usableManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<UsableManager>();
        }

        if (isOn)
        {
            // Calls Selected only when this usable is not already active, so toggling on again
            // does not select it twice.
            if (usableManager == null || usableManager.CurrentActiveUsable != currentUsable)
            {
                currentUsable.Selected();
            }

            // A usable that fired at once is not armed, so the toggle goes back off.
            if (usableManager == null || usableManager.CurrentActiveUsable != currentUsable)
            {
                toggle.SetIsOnWithoutNotify(false);
            }
        }
        else if (usableManager != null && usableManager.CurrentActiveUsable == currentUsable)
        {
            usableManager.DeactivateAllUsables();
        }
    }

    private void OnUsableDeselected()
    {
        // Reached only when usableManager was found in Start, since that is the only place this
        // handler is added.
        if (toggle != null && toggle.isOn && usableManager.CurrentActiveUsable != currentUsable)
        {
            toggle.SetIsOnWithoutNotify(false);
        }
    }
}
