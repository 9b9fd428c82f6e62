/*
 * A workshop screen with two pages, weapon slots and rooms, that slide and fade between each other
 * while a MissionPointer follows the highlighted item. Tier and level actions are forwarded to the
 * highlighted slot's buttons. A tier action also remembers that slot so WorkshopModCardsPanel can
 * reselect it when it closes. Without a mouse, the first weapon slot gets focus after opening and
 * after switching back to weapons.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorkshopPanel : AbstractFadingInventoryPanel
{
    [SerializeField]
    private WorkshopModCardsPanel modCardsPanel;

    [SerializeField]
    private CanvasGroup weaponContainer;

    [SerializeField]
    private CanvasGroup roomsContainer;

    [SerializeField]
    private MissionPointer pointer;

    [SerializeField]
    private CustomWeaponSlot firstSlot;

    [SerializeField]
    private GlyphDisplay weaponToggleGlyph;

    [SerializeField]
    private GlyphDisplay roomToggleGlyph;

    [SerializeField]
    private GameObject roomControllerFunctionality;

    /// <summary>
    /// Tracks which page was last shown, so OpenPanel focuses the first slot only while weapons are
    /// up.
    /// </summary>
    private bool weaponsVisible = true;

    private Tween openTween;

    private AbstractSelectableIcon previouslySelected;

    protected override void Start()
    {
        base.Start();
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorkshopPanel>();
        UpdateWeaponsToggle(isOn: true);
        ClosePanel(instant: true);
    }

    public override void GetInfoBubble()
    {
    }

    public override void PopulateWithItems()
    {
    }

    public override void DisplayBubbleForHighlightedItem()
    {
    }

    public override void HighlightItem(AbstractSelectableIcon item)
    {
        base.HighlightItem(item);
        pointer.PointAt(item.bubbleAnchorPoint);
    }

    public void TriggerSelectedTierButton()
    {
        if (!(highlightedItem == null))
        {
            // Stored before the click, so ReselectPrevious can return focus here when
            // WorkshopModCardsPanel closes; the highlighted item must be a CustomWeaponSlot.
            previouslySelected = highlightedItem;
            CustomWeaponSlot customWeaponSlot = highlightedItem as CustomWeaponSlot;
            // A slot that cannot take another mod ignores the tier action.
            if (customWeaponSlot.CanHaveModAdded)
            {
                customWeaponSlot.SlotButton.onClick?.Invoke();
            }
        }
    }

    public void TriggerSelectedLevelButton()
    {
        if (!(highlightedItem == null))
        {
            (highlightedItem as CustomWeaponSlot).LevelButton.onClick?.Invoke();
        }
    }

    public void ReselectPrevious()
    {
        if (previouslySelected != null)
        {
            previouslySelected.MyButton.Select();
        }
        previouslySelected = null;
    }

    public override void DeselectItem()
    {
        if (highlightedItem != null)
        {
            // With a highlighted item the pointer stops at that item's anchor; otherwise the
            // pointer is hidden outright.
            pointer.StopPointingAt(highlightedItem.bubbleAnchorPoint);
        }
        else
        {
            pointer.Hide();
        }
        base.DeselectItem();
    }

    public void UpdateWeaponsToggle(bool isOn)
    {
        if (isOn)
        {
            weaponsVisible = true;
            weaponToggleGlyph.DisableGlyph = true;
            roomToggleGlyph.DisableGlyph = false;
            roomControllerFunctionality.SetActive(false);
            EventSystem.current.SetSelectedGameObject(null);
            pointer.Hide();
            // Weapons slide in while rooms move to x 500 (the room switch uses -500). After the
            // fade-in, controller users get the first slot selected.
            DoPageTransition(weaponContainer, roomsContainer, 500f, delegate
            {
                if (!GameObjectSingleton<InputInformation>.Instance.UsingMouse)
                {
                    firstSlot.MyButton.Select();
                }
            });
        }
    }

    public void UpdateRoomsToggle(bool isOn)
    {
        if (isOn)
        {
            weaponsVisible = false;
            weaponToggleGlyph.DisableGlyph = false;
            roomToggleGlyph.DisableGlyph = true;
            roomControllerFunctionality.SetActive(true);
            EventSystem.current.SetSelectedGameObject(null);
            pointer.Hide();
            DoPageTransition(roomsContainer, weaponContainer, -500f);
        }
    }

    private void DoPageTransition(CanvasGroup toShow, CanvasGroup toHide, float hideXPos, System.Action callback = null)
    {
        // Stops running fade tweens on both groups before the new ones start.
        toShow.DOKill();
        toHide.DOKill();
        // The shown page fades in over 0.35 s after a 0.1 s delay and finishes at 0.45 s, when the
        // callback runs. The hidden page fades from 0.15 s to 0.5 s, while both pages slide for
        // 0.5 s.
        toShow.DOFade(1f, 0.35f).SetDelay(0.1f).SetEase(Ease.Linear)
            .OnComplete(delegate
            {
                callback?.Invoke();
            });
        toHide.DOFade(0f, 0.35f).SetDelay(0.15f).SetEase(Ease.Linear);
        toShow.transform.DOLocalMoveX(0f, 0.5f).SetDelay(0.1f).SetEase(Ease.InOutSine);
        toHide.transform.DOLocalMoveX(hideXPos, 0.5f).SetEase(Ease.InOutSine);
    }

    public override void HandleCancelButton()
    {
        ClosePanel();
    }

    public override void OpenPanel()
    {
        base.OpenPanel();
        EventSystem.current.SetSelectedGameObject(null);
        // Controller users get the first slot selected 0.2 s after opening, and only when the
        // weapons page is showing.
        if (weaponsVisible && !GameObjectSingleton<InputInformation>.Instance.UsingMouse)
        {
            openTween = DOVirtual.DelayedCall(0.2f, delegate
            {
                firstSlot.MyButton.Select();
            });
        }
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        SetPanelExpanded(expanded: false, instant);
        previouslySelected = null;
        // Cancels a pending first-slot selection so it cannot fire after the panel is closed.
        openTween?.Kill();
        pointer.Hide();
    }
}
