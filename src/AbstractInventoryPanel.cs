using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the panels that spawn a list of selectable icons: keeps the spawned icons and the
/// highlighted one, shows the info bubble for it, wires controller navigation between the icons and
/// scales the panel open and closed.
/// </summary>
public abstract class AbstractInventoryPanel : AbstractExpandablePanel
{
    [Header("Items")]
    [SerializeField]
    protected AbstractSelectableIcon itemPrefab;

    [SerializeField]
    protected Transform content;

    [SerializeField]
    private Button cancelButton;
    public Button CancelButton => cancelButton;

    [Header("Scaling")]
    [SerializeField]
    protected bool useWidth = true;
    [SerializeField]
    protected float standardWidth = 0f;
    [SerializeField]
    protected float expandedWidth = 1f;
    [SerializeField]
    protected bool useHeight = true;
    [SerializeField]
    protected float standardHeight = 0f;
    [SerializeField]
    protected float expandedHeight = 1f;

    [Header("Sound")]
    [SerializeField]
    private VariableSound highlightSound;

    protected readonly List<AbstractSelectableIcon> spawnedItems = new List<AbstractSelectableIcon>();
    public List<AbstractSelectableIcon> SpawnedItems => spawnedItems;

    protected AbstractSelectableIcon highlightedItem;

    public AbstractInfoBubble InfoBubble { get; protected set; }

    protected InputInformation inputInformation;
    protected RectTransform rectTransform;

    /// <summary>
    /// False while the panel must not take the controller focus, e.g. outside its GUI state.
    /// </summary>
    protected bool allowedToFocus = true;

    private bool selectableChildren = true;
    public bool SelectableChildren
    {
        get => selectableChildren;
        set
        {
            selectableChildren = value;
            foreach (AbstractSelectableIcon item in spawnedItems)
            {
                if (item != null)
                {
                    item.Selectable = value;
                }
            }
        }
    }

    private Tween highlightTween;

    public abstract void GetInfoBubble();

    public abstract void PopulateWithItems();

    public abstract void DisplayBubbleForHighlightedItem();

    protected virtual void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        GetInfoBubble();
    }

    protected virtual void Start()
    {
    }

    public virtual void OpenPanel()
    {
        SetPanelExpanded(true);
    }

    /// <summary>
    /// Overrides call this first and then collapse the panel themselves with SetPanelExpanded.
    /// </summary>
    public virtual void ClosePanel(bool instant = false)
    {
        highlightTween?.Kill();
        if (InfoBubble != null && InfoBubble.IsExpanded)
        {
            InfoBubble.Hide();
        }
        highlightedItem = null;
    }

    public virtual void HighlightItem(AbstractSelectableIcon item)
    {
        highlightedItem = item;
        if (item != null)
        {
            DisplayBubbleForHighlightedItem();
        }
    }

    public virtual void SelectItem(AbstractSelectableIcon item)
    {
        highlightedItem = item;
    }

    public virtual void DeselectItem()
    {
        if (InfoBubble != null)
        {
            InfoBubble.Hide();
        }
        highlightedItem = null;
    }

    /// <summary>
    /// Destroys the spawned icons (the content's children, except the excluded ones).
    /// </summary>
    public virtual void CleanUpAllChildren(List<GameObject> excluding = null)
    {
        highlightTween?.Kill();
        spawnedItems.Clear();
        highlightedItem = null;

        if (content == null)
        {
            return;
        }

        foreach (Transform child in content)
        {
            if (excluding != null && excluding.Contains(child.gameObject))
            {
                continue;
            }
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Gives the controller focus to this panel: its first icon is highlighted.
    /// </summary>
    public virtual void FocusOnWindow()
    {
        DefferedTryHighlightItem(0);
    }

    /// <summary>
    /// Highlights the icon at the index whatever input is in use.
    /// </summary>
    public void ForceHighlightItem(int index)
    {
        DefferedTryHighlightItem(index, true);
    }

    /// <summary>
    /// Selects the icon at the index a moment later, once layout and navigation are set up. Only
    /// for controller users and while the panel may take the focus, unless forceBypass is set.
    /// </summary>
    public void DefferedTryHighlightItem(int index, bool forceBypass = false, bool playSound = false)
    {
        highlightTween?.Kill();
        highlightTween = DOVirtual.DelayedCall(0.05f, () =>
        {
            if (this == null || index < 0 || index >= spawnedItems.Count)
            {
                return;
            }
            if (!forceBypass)
            {
                if (!allowedToFocus || !selectableChildren)
                {
                    return;
                }
                if (inputInformation != null && inputInformation.UsingMouse)
                {
                    return;
                }
            }

            AbstractSelectableIcon item = spawnedItems[index];
            if (item == null || item.MyButton == null)
            {
                return;
            }
            item.MyButton.Select();

            if (playSound && highlightSound != null)
            {
                GameObjectSingleton<SoundSpawner>.Instance.PlaySound(highlightSound);
            }
        }, true);
    }

    /// <summary>
    /// Links the spawned icons for controller navigation; by default as the content's grid, or as
    /// one row when the content has no grid.
    /// </summary>
    protected virtual void SetupUnityNavigation()
    {
        int columns = spawnedItems.Count;
        GridLayoutGroup grid = content != null ? content.GetComponent<GridLayoutGroup>() : null;
        if (grid != null && grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
        {
            columns = grid.constraintCount;
        }
        else if (content != null && content.GetComponent<VerticalLayoutGroup>() != null)
        {
            columns = 1;
        }
        SetupGridNavigation(columns);
    }

    /// <summary>
    /// Explicit navigation over spawnedItems laid out in rows of the given column count. With
    /// doSetHorizontalNeighbors the end of a row leads on to the start of the next one and back.
    /// The first and last icons lead to the overflow buttons of an InventoryPanelOverflowNavigation
    /// on the panel, when it has one.
    /// </summary>
    protected void SetupGridNavigation(int columns, bool doSetHorizontalNeighbors = false)
    {
        int count = spawnedItems.Count;
        if (count == 0)
        {
            return;
        }
        columns = Mathf.Max(1, columns);

        InventoryPanelOverflowNavigation overflow = GetComponent<InventoryPanelOverflowNavigation>();

        for (int i = 0; i < count; i++)
        {
            AbstractSelectableIcon item = spawnedItems[i];
            if (item == null || item.MyButton == null)
            {
                continue;
            }

            int column = i % columns;
            var navigation = new Navigation { mode = Navigation.Mode.Explicit };

            if (i - columns >= 0)
            {
                navigation.selectOnUp = ButtonOf(i - columns);
            }
            else if (overflow != null)
            {
                navigation.selectOnUp = overflow.GetOverride(Direction.Up);
            }

            if (i + columns < count)
            {
                navigation.selectOnDown = ButtonOf(i + columns);
            }
            else if (overflow != null)
            {
                navigation.selectOnDown = overflow.GetOverride(Direction.Down);
            }

            if (column > 0 || (doSetHorizontalNeighbors && i > 0))
            {
                navigation.selectOnLeft = ButtonOf(i - 1);
            }
            else if (i == 0 && overflow != null)
            {
                navigation.selectOnLeft = overflow.GetOverflowButton(InventoryPanelOverflowNavigation.OverflowDirection.Beginning);
            }

            if (i + 1 < count && (column < columns - 1 || doSetHorizontalNeighbors))
            {
                navigation.selectOnRight = ButtonOf(i + 1);
            }
            else if (i == count - 1 && overflow != null)
            {
                navigation.selectOnRight = overflow.GetOverflowButton(InventoryPanelOverflowNavigation.OverflowDirection.End);
            }

            item.MyButton.navigation = navigation;
        }
    }

    private Selectable ButtonOf(int index)
    {
        AbstractSelectableIcon item = spawnedItems[index];
        return item != null ? item.MyButton : null;
    }

    /// <summary>
    /// Scales the panel between its standard and expanded size; an axis not in use keeps its scale.
    /// </summary>
    protected override void AnimatePanel(bool expand, Ease ease, float duration, Action callback)
    {
        if (expand)
        {
            SetGameObjectActive(true);
        }

        if (CancelButton != null)
        {
            CancelButton.gameObject.SetActive(expand);
        }

        Transform scaled = rectTransform != null ? rectTransform : transform;
        float width = useWidth ? (expand ? expandedWidth : standardWidth) : scaled.localScale.x;
        float height = useHeight ? (expand ? expandedHeight : standardHeight) : scaled.localScale.y;

        scaled.DOKill();
        scaled.DOScale(new Vector3(width, height, 1f), duration).SetEase(ease).SetUpdate(ignoreTimeScale).OnComplete(() =>
        {
            if (!expand)
            {
                SetGameObjectActive(false);
            }
            callback?.Invoke();
        });

        OpenStateEvent(expand);
    }
}
