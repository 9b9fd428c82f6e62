/*
 * An inventory icon for a usable. It shows the usable's active sprite and forwards select,
 * highlight and deselect to the category selector among its parents, toggling its own highlight
 * object along the way.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UsableInventoryRepresentation : AbstractSelectableIcon
{
    [SerializeField] Image powerIcon;
    UsableFromCategorySelector usableFromCategorySelector;
    [SerializeField] protected GameObject HighLightObject;
    Usable usable;
    public Usable MyUsable {
        get {
            return usable;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        
        // The selector is looked up once among the parents; every interaction method below depends
        // on it.
        usableFromCategorySelector = GetComponentInParent<UsableFromCategorySelector>();
    }

    public void SetUsable(Usable _usable)
    {
        usable = _usable;

        // A null usable is still stored, but the icon keeps its previous sprite.
        if (usable == null) {
            return;
        }
        
        this.powerIcon.sprite = this.usable.Meta.activeSprite;
        // Resizes the image to the sprite's own pixel size.
        this.powerIcon.SetNativeSize();
    }

    ///<inherited/>
    public override void Select()
    {
        HighLightObject.SetActive(true);
        // Select and Highlight both show the highlight object; only the call to the selector
        // differs.
        usableFromCategorySelector.SelectItem(this);
    }

    ///<inherited/>
    public override void Highlight()
    {
        HighLightObject.SetActive(true);
        usableFromCategorySelector.HighlightItem(this);
    }

    ///<inherited/>
    public override void Deselect()
    {
        HighLightObject.SetActive(false);
        usableFromCategorySelector.DeselectItem();
    }
}
