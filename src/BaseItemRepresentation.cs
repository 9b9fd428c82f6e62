/*
 * One icon in the base item inventory grid. Select, Highlight and Deselect forward to the parent
 * panel and keep the equipable upgrader in step. Highlighting hands it this item so it can be
 * upgraded, while selecting or deselecting clears it. The panel is found with
 * GetComponentInParent, so the icon must sit under a BaseItemInventoryPanel.
 */
using UnityEngine;

public class BaseItemRepresentation : AbstractSelectableBaseItem
{
    [SerializeField] private GameObject newIcon;

    private BaseItemInventoryPanel baseItemInventoryPanel;
    private EquipableItemUpgrader equipableItemUpgrader;


    protected override void Awake()
    {
        base.Awake();
        baseItemInventoryPanel = GetComponentInParent<BaseItemInventoryPanel>();
        equipableItemUpgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
    }

    public override void SetItem(BaseItemDefinition item)
    {
        BaseItem = item;
        ApplyImage();
    }

    public override void Select()
    {
        baseItemInventoryPanel.SelectItem(this);
        HighLightObject.SetActive(true);
        equipableItemUpgrader.ClearBaseItem();
    }

    public override void Highlight()
    {
        baseItemInventoryPanel.HighlightItem(this);
        HighLightObject.SetActive(true);
        equipableItemUpgrader.SetItem(this,BaseItem);
    }

    public override void Deselect()
    {
        baseItemInventoryPanel.DeselectItem();
        HighLightObject.SetActive(false);
        equipableItemUpgrader.ClearBaseItem();
    }

    public void SetAsNew(bool isNew)
    {
        newIcon.SetActive(isNew);
    }
}
