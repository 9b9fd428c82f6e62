/*
 * Base for panels that show a row of card choices and move a mission pointer to whichever card is
 * highlighted. DisplayCards turns on child selection, clears the old children and calls
 * PopulateWithItems. PopulateWithItems has the subclass build its cards in SetUpCachedCards before
 * Unity navigation is wired, so subclasses only supply the cards. Deselecting or closing takes the
 * pointer away, and closing also collapses the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractCardChoicePanel : AbstractFadingInventoryPanel
{
    [SerializeField]
    protected MissionPointer pointer;
    public MissionPointer Pointer => pointer;

    [SerializeField]
    private int switchCardCompresionThreshhold = 5;

    [Header("Card Transition")]
    [SerializeField]
    protected float initialCardDelay;
    [SerializeField]
    protected float delayPerCard;

    public override void GetInfoBubble()
    {
    }

    public override void DisplayBubbleForHighlightedItem()
    {
    }

    [SerializeField]
    private HorizontalLayoutGroup layout;
    [SerializeField]
    private float compressedSpacing;
    private float originalSpacing;

    protected override void Awake()
    {
        base.Awake();
        originalSpacing = layout.spacing;
    }

    public void DisplayCards()
    {
        SelectableChildren = true;
        CleanUpAllChildren();
        PopulateWithItems();
    }


    public override void PopulateWithItems() {
        SetUpCachedCards();
        SetupUnityNavigation();
    }

    protected abstract void SetUpCachedCards();


    public override void HighlightItem(AbstractSelectableIcon item)
    {
        base.HighlightItem(item);
        pointer.PointAt(item.bubbleAnchorPoint);
    }

    public override void DeselectItem()
    {
        // highlightedItem is read before base.DeselectItem runs, so the pointer releases the
        // anchor of the card that was highlighted; with nothing highlighted it is hidden instead.
        if (highlightedItem != null)
        {
            pointer.StopPointingAt(highlightedItem.bubbleAnchorPoint);
        }
        else
        {
            pointer.Hide();
        }
        base.DeselectItem();
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        SetPanelExpanded(false, instant);
        pointer.Hide();
    }
}
