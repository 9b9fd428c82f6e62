/*
 * Icon for one special power inside a SpecialPowerInventoryPanel found among its parents; it
 * passes select, highlight and deselect on to that panel and toggles its highlight object.
 * Highlighting offers the power to the shared upgrader, while selecting or deselecting clears the
 * upgrader only if it holds a power.
 */
using UnityEngine;

public class SpecialPowerRepresentation : AbstractSelectableSpecialPower, INewBadge
{
	[SerializeField]
	private GameObject newIcon;

	private SpecialPowerInventoryPanel specialPowerInventoryPanel;
	private EquipableItemUpgrader equipableItemUpgrader;

	protected override void Awake()
	{
		base.Awake();
		equipableItemUpgrader = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EquipableItemUpgrader>();
		specialPowerInventoryPanel = GetComponentInParent<SpecialPowerInventoryPanel>();
	}

	public override void SetItem(SpecialPowerDefinition item)
	{
		SpecialPower = item;
		ApplyImage();
	}

	public override void Select()
	{
		specialPowerInventoryPanel.SelectItem(this);
		HighLightObject.SetActive(true);
		equipableItemUpgrader.ClearPower();
	}

	public override void Highlight()
	{
		specialPowerInventoryPanel.HighlightItem(this);
		HighLightObject.SetActive(true);
		equipableItemUpgrader.SetItem(this, SpecialPower);
	}

	public override void Deselect()
	{
		specialPowerInventoryPanel.DeselectItem();
		HighLightObject.SetActive(false);
		equipableItemUpgrader.ClearPower();
	}

	public void SetAsNew(bool isNew)
	{
		newIcon.SetActive(isNew);
	}
}
