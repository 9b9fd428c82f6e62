/// <summary>
/// Starts at 1, so the default value 0 names no buff.
/// </summary>
public enum BuffType
{
	SpeedFactor = 1,
	DamageFactorSum,
	NoCostChanceSum,
	VulnerabilitySum,
	MeleeDamageFactorSum,
	RangedDamageFactorSum,
	ReloadTimeDecreaseSum,
	InvincibilityActivationFlag,
	CritFactor,
	AttackSpeedFactor,
	BlockChanceSum,
	PerceptionSum,
	HealEffectivenessSum,
	AbsoluteMaxHealth,
	FireDamageModifier,
	DamageReduceFactor,
	PoisonDamageModifier,
	MeleeSpeedFactor,
	RangedSpeedFactor,
	LootSpeedFactor,
	XPMulti,
	CritDamageMultiplier,
	FoodIgnore,
	VisualScale
}
