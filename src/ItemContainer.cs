using UnityEngine;

/// <summary>
/// A dropped container holding one pickup (e.g. a medikit) that a survivor walks to and picks up;
/// it disappears once its last use is taken.
/// </summary>
public class ItemContainer : AbstractItemContainer
{
    [SerializeField] private SpriteRenderer iconRenderer;

    private ICharacterPickup containedItem;

    public override ICharacterPickup ContainedItem => containedItem;

    public void SetupItemContainer(ICharacterPickup item)
    {
        containedItem = item;
        if (iconRenderer != null && item != null)
        {
            iconRenderer.sprite = item.Icon;
        }
    }

    public override ICharacterPickup PickUpItem()
    {
        var item = containedItem;
        if (item == null)
        {
            return null;
        }

        // A multi-use pickup keeps the container while more than this one use remains.
        if (!(item is IMultiusePickup multiusePickup) || multiusePickup.RemainingUses <= 1)
        {
            containedItem = null;
            Destroy(gameObject);
        }

        return item;
    }
}
