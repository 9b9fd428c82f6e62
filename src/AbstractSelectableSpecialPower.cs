/*
 * Base for UI icons that show one SpecialPowerDefinition, following the same pattern as the
 * base-item icon. Subclasses implement SetItem, and ApplyImage shows the power's icon and upgrade
 * marker, or the empty sprite when there is no power. A permanent-highlight flag keeps
 * HighLightObject on through Deselect until RemovePermanentHighlight clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractSelectableSpecialPower : AbstractSlotIcon
{
    [SerializeField] protected Image imageField;
    [SerializeField] protected GameObject HighLightObject;
    [SerializeField] protected Sprite emptySprite;
    [SerializeField] protected GameObject upgradeObject;

    [HideInInspector] public SpecialPowerDefinition SpecialPower;

    private bool permanentHighlight;
    public abstract void SetItem(SpecialPowerDefinition item);
    public override void Refresh() => SetItem(SpecialPower);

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

    /// <summary>
    /// Does nothing by default; only subclasses that react to an energy type override it.
    /// </summary>
    public virtual void SetEnergy(EnergyType energy) {}

    protected void ApplyImage()
    {
        if (SpecialPower != null)
        {
            imageField.sprite = SpecialPower.Icon;
            upgradeObject.SetActive(SpecialPower.IsUpgraded);
        }
        else
        { 
            imageField.sprite = emptySprite;
            upgradeObject.SetActive(false);
        }

        // Only native size is applied here; unlike the base-item icon, preserveAspect is not set.
        imageField.SetNativeSize();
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
