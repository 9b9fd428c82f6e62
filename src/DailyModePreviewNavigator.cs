/*
 * Turns the daily panel's icons into a controller-navigable preview. StartPreview swaps the open
 * button for its own cancel button, hides the panel's cancel button, turns off auto-scrolling, and
 * links the DailyModeIcon buttons with explicit navigation, following the order of the configured
 * containers. EndPreview restores the buttons. If a preview was running, it also turns scrolling
 * back on and moves selection to selectOnClose, or clears the selection. A collapse of the parent
 * expandable panel ends the preview automatically.
 */
using PS.Input;

using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DailyModePreviewNavigator : MonoBehaviour
{
    [SerializeField]
    private ScrollWithUserInput autoScroller;
    [SerializeField]
    private GameObject dailyModeCancelButton;
    [SerializeField]
    private GameObject myOpenButtonButton;
    [SerializeField]
    private GameObject myCancelButton;
    [SerializeField]
    private UnityEngine.UI.Button selectOnClose;

    /// <summary>
    /// Found in Start. When no parent panel exists, the preview ends only through EndPreview being
    /// called directly.
    /// </summary>
    private AbstractExpandablePanel parentPanel;
    /// <summary>
    /// Lets EndPreview run safely on a panel collapse that had no preview, in which case it only
    /// resets the buttons.
    /// </summary>
    private bool previewing;

    [SerializeField]
    private NavigationContainer[] navigationContainers;

    private void Start()
    {
        parentPanel = GetComponentInParent<AbstractExpandablePanel>();
        if (parentPanel != null)
        {
            parentPanel.OnOpenStateChanged += OnParentPanelOpenStateChanged;
        }
    }

    private void OnDestroy()
    {
        if (parentPanel != null)
        {
            parentPanel.OnOpenStateChanged -= OnParentPanelOpenStateChanged;
        }
    }

    private void OnParentPanelOpenStateChanged(bool expanded)
    {
        if (!expanded)
        {
            EndPreview();
        }
    }

    public void StartPreview()
    {
        previewing = true;

        if (dailyModeCancelButton != null)
        {
            dailyModeCancelButton.SetActive(false);
        }

        myOpenButtonButton.SetActive(false);
        myCancelButton.SetActive(true);

        if (autoScroller != null)
        {
            autoScroller.enabled = false;
        }

        SetupNavigation();
    }

    /// <summary>
    /// A row or column of icons. A vertical container moves up and down between its own icons. A
    /// horizontal one moves left and right, with up and down going to the neighbouring containers.
    /// </summary>
    [System.Serializable]
    public class NavigationContainer
    {
        public Transform Container;
        public DailyModeIcon[] Navigatables { get; set; }
        public bool vertical;

        public void FindNavigatables()
        {
            // Collected again for each preview, in hierarchy order, so icons rebuilt by the panel
            // are included. Inactive children are skipped.
            Navigatables = Container.GetComponentsInChildren<DailyModeIcon>().ToArray();
        }
    }

    private void SetupNavigation()
    {
        foreach (NavigationContainer container in navigationContainers)
        {
            container.FindNavigatables();
        }

        NavigationContainer previousContainer = null;
        NavigationContainer currentContainer = navigationContainers.Length > 0 ? navigationContainers[0] : null;
        NavigationContainer nextContainer = navigationContainers.Length > 1 ? navigationContainers[1] : null;

        for (int i = 0; i < navigationContainers.Length; i++)
        {
            // Container i links to i-1 and i+1, with none past either end. For example, with three
            // containers only the middle one has both neighbours.
            previousContainer = (i) > 0 ? navigationContainers[(i) - 1] : null;
            currentContainer = navigationContainers[i];
            nextContainer = navigationContainers.Length > i + 1 ? navigationContainers[i + 1] : null;

            SetupContainerNavigation(previousContainer, currentContainer, nextContainer);
        }

        // Needs at least one container holding at least one icon, or this indexing throws.
        navigationContainers[0].Navigatables[0].MyButton.Select();
    }

    private void SetupContainerNavigation(NavigationContainer previousContainer, NavigationContainer currentContainer, NavigationContainer nextContainer)
    {
        DailyModeIcon[] myNavigatables = currentContainer.Navigatables;
        DailyModeIcon[] previousNavigatables = previousContainer != null ? previousContainer.Navigatables : null;
        DailyModeIcon[] nextNavigatables = nextContainer != null ? nextContainer.Navigatables : null;

        for (int i = 0; i < myNavigatables.Length; i++)
        {
            Button button = myNavigatables[i].MyButton;
            Navigation nav = button.navigation;
            // nav is a copy of the button's current navigation, so any direction not assigned
            // below keeps its earlier target.
            nav.mode = Navigation.Mode.Explicit;
            if (currentContainer.vertical)
            {
                // Down moves to the next icon in the column. The last icon drops to the first icon
                // of the next container.
                if (myNavigatables.Length > 1 && (i) < myNavigatables.Length - 1)
                {
                    Button nextVerticalButton = myNavigatables[(i) + 1].MyButton;
                    nav.selectOnDown = nextVerticalButton;
                }
                else if (nextContainer != null && nextNavigatables.Length > 0)
                {
                    Button nextButton = nextNavigatables[0].MyButton;
                    nav.selectOnDown = nextButton;
                }
                if (myNavigatables.Length > 1 && (i) > 0)
                {
                    Button previousVerticalButton = myNavigatables[(i) - 1].MyButton;
                    nav.selectOnUp = previousVerticalButton;
                }
                else if (previousContainer != null && previousNavigatables.Length > 0)
                {
                    // Up from the first icon goes to the bottom icon of a vertical container
                    // above, or to the first icon of a horizontal one.
                    Button previousButton = null;
                    if (previousContainer.vertical)
                    {
                        previousButton = previousNavigatables[previousNavigatables.Length - 1].MyButton;
                    }
                    else
                    {
                        previousButton = previousNavigatables[0].MyButton;
                    }
                    nav.selectOnUp = previousButton;
                }
            }
            else
            {
                if (nextContainer != null && nextNavigatables.Length > 0)
                {
                    Button nextButton = null;
                    if (nextContainer.vertical)
                    {
                        nextButton = nextNavigatables[0].MyButton;
                    }
                    else
                    {
                        // Row to row keeps the column, clamped to the last icon. For example,
                        // index 4 moving down into a 3-icon row lands on index 2.
                        nextButton = (nextNavigatables[Mathf.Min(nextNavigatables.Length - 1, i)]).MyButton;
                    }
                    nav.selectOnDown = nextButton;
                }
                if (previousContainer != null && previousNavigatables.Length > 0)
                {
                    Button previousButton = null;
                    if (previousContainer.vertical)
                    {
                        previousButton = previousNavigatables[previousNavigatables.Length - 1].MyButton;
                    }
                    else
                    {
                        previousButton = previousNavigatables[Mathf.Min(previousNavigatables.Length - 1, i)].MyButton;
                    }
                    nav.selectOnUp = previousButton;
                }
                if (myNavigatables.Length > 1 && (i) > 0)
                {
                    Button leftButton = myNavigatables[(i) - 1].MyButton;
                    nav.selectOnLeft = leftButton;
                }
                if (myNavigatables.Length > 1 && (i) < myNavigatables.Length - 1)
                {
                    Button rightButton = myNavigatables[(i) + 1].MyButton;
                    nav.selectOnRight = rightButton;
                }
            }
            // Navigation is a struct, so the changes only apply once it is assigned back.
            button.navigation = nav;
        }
    }

    public void EndPreview()
    {
        if (dailyModeCancelButton != null)
        {
            dailyModeCancelButton.SetActive(true);
        }

        myOpenButtonButton.SetActive(true);
        myCancelButton.SetActive(false);
        // Scrolling and selection are restored only after a real preview, so a collapse without
        // one leaves the current selection alone.
        if (previewing)
        {
            if (autoScroller != null)
            {
                autoScroller.enabled = true;
            }

            if (selectOnClose == null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
            else
            {
                selectOnClose.Select();
            }
        }

        previewing = false;
    }
}
