/// <summary>
/// Upgrade info for an equipable: the upgrade itself, an upgraded flag and a cost.
/// </summary>
public interface IEquipUpgradable
{
	IEquipable Upgrade { get; }

	bool IsUpgraded { get; set; }

	int UpgradeCost { get; }
}
