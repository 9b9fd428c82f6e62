/// <summary>
/// Button functions with explicit integer values from 0 to 46, contiguous, with None as 0.
/// </summary>
public enum ButtonFunction
{
	/// <summary>
	/// Because None is 0, it is also the default value of any unassigned ButtonFunction field.
	/// </summary>
	None = 0,
	Button_Navigate = 1,
	Button_Confirm = 2,
	Button_Cancel = 3,
	Button_SelectPanels = 4,
	Button_ChangePages = 5,
	Button_ChangeSpecialization = 6,
	Button_ChangeWeapon = 7,
	Button_Repair = 8,
	Button_SellWeapon = 9,
	Button_ChangeBaseItem = 10,
	Button_UpgradeBaseItem = 11,
	/// <summary>
	/// These numbers differ from the RewiredConsts ids: Button_StartGame is 12 but
	/// RewiredConsts.StartGame is 15, so casting between the two does not map one action to the
	/// other.
	/// </summary>
	Button_StartGame = 12,
	Button_UnlockBaseItem = 13,
	Button_ShowHighscores = 14,
	Button_ShowRunRating = 15,
	Button_Purchase = 16,
	Button_SpecialPower1 = 17,
	Button_SpecialPower2 = 18,
	Button_SpecialPower3 = 19,
	Button_BasicAbility1 = 20,
	Button_BasicAbility2 = 21,
	Button_BasicAbility3 = 22,
	Button_UseAbility = 23,
	Button_ShowDaySummary = 24,
	Button_LeftCategory = 25,
	Button_RightCategory = 26,
	Button_SpecialPowerModifier = 27,
	Button_LeftPage = 28,
	Button_RightPage = 29,
	Button_BackToBus = 30,
	Button_Loot = 31,
	Button_Select_Power_Panel = 32,
	Button_Select_Character_Panel = 33,
	Button_Select_Item_Panel = 34,
	Button_Force_shoot = 35,
	Button_Use_Selected_Power = 36,
	Button_Regroup_And_Loot = 37,
	Button_Character_Selection = 38,
	Button_Temporary_Pause = 39,
	Button_Menu = 40,
	Button_Change_Special_Power = 41,
	Button_Camera_Pan = 42,
	Button_Camera_Zoom = 43,
	Button_Improve_Custom_Tier = 44,
	Button_Improve_Custom_Level = 45,
	Button_Reconnect_Social = 46
}
