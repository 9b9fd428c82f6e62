/*
 * Shared base for UI icons that show one BaseItemDefinition. Subclasses implement SetItem and
 * usually call ApplyImage, which draws the item's icon or the empty sprite. Highlight state is the
 * active state of HighLightObject. A permanent-highlight flag makes Deselect leave that object on
 * until RemovePermanentHighlight clears the flag and deselects again. Refresh re-runs SetItem with
 * the stored BaseItem.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractSelectableBaseItem : AbstractSlotIcon
{
    [SerializeField] protected Image imageField;
    [SerializeField] protected GameObject EquippedObject;
    [SerializeField] protected GameObject EmptyObject;
    [SerializeField] protected GameObject LockedObject;
    [SerializeField] protected GameObject HighLightObject;
    [SerializeField] protected GameObject upgradeObject;
    [SerializeField] protected Sprite emptySprite;

    [HideInInspector] public BaseItemDefinition BaseItem;

    private bool permanentHighlight;
    public abstract void SetItem(BaseItemDefinition item);

    public override void Refresh() => SetItem(BaseItem);

    public override void Select()
    {
        HighLightObject.SetActive(true);
    }

    public override void Highlight() => HighLightObject.SetActive(true);

    public override void Deselect()
    {
        if (!permanentHighlight)
            HighLightObject.SetActive(false);
    }

    protected void ApplyImage()
    {
        if (BaseItem != null)
        {
            imageField.sprite = BaseItem.Icon;
            // The upgrade marker follows the item's IsUpgraded flag and is always hidden for an
            // empty icon.
            upgradeObject.SetActive(BaseItem.IsUpgraded);
        }
        else
        { 
            imageField.sprite = emptySprite;
            upgradeObject.SetActive(false);
        }

        // Native size is applied after the sprite swap, so the rect matches whichever sprite was
        // chosen; aspect ratio is then kept on later resizes.
        imageField.SetNativeSize();
        imageField.preserveAspect = true;
    }

    public override void SetPermanentHighlight()
    {
        permanentHighlight = true;
    }

    public override void RemovePermanentHighlight()
    {
        permanentHighlight = false;
        Deselect();
    }
}
