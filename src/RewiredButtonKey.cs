/// <summary>
/// Thirty button keys numbered 0 to 29 by position. Each name also exists in RewiredConsts, but the
/// ids differ: UISubmit is 0 here and 1 there.
/// </summary>
public enum RewiredButtonKey
{
	UISubmit,
	UICancel,
	SelectLeftPath,
	SelectRightPath,
	UseAirStrike,
	UseHeal,
	UseRegroup,
	UseLooter,
	SelectSpecialPower,
	UseSpecialPower1,
	UseSpecialPower2,
	UseSpecialPower3,
	ReturnToBus,
	OpenDaySummay,
	StartGame,
	Menu,
	PageLeft,
	PageRight,
	SelectPowerPanel,
	SelectCharacterPanel,
	SelectItemPanel,
	ShowHighScorePanel,
	UseSelectedSpecialPower,
	AttackPosition,
	UpgradeBaseItem,
	SelectPreviousPower,
	SelectNextPower,
	GameplaycharacterSelect,
	TempPause,
	SellWeapon
}
