/*
 * Integer action ids for the Rewired input system, one constant per action. Each is tagged with
 * ActionIdFieldInfo, carrying the Default category and a friendly name equal to the constant's
 * name. The ids are not contiguous and are not in declaration order, so code should refer to them
 * by name, not by arithmetic. RewiredButtonKey shares thirty of these names but numbers them 0 to
 * 29.
 */
using Rewired.Dev;

public static class RewiredConsts
{
	/// <summary>
	/// Ids span 1 to 51, with 15 values unused (5, 7, 11–13, 16–20, 28, 29, 36–38). Because these
	/// are consts, their values compile into callers, and callers in other assemblies keep old
	/// values until they are rebuilt.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UISubmit")]
	public const int UISubmit = 1;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UICancel")]
	public const int UICancel = 2;

	/// <summary>
	/// UIHorizontal, UIVertical, CameraHorizontal, CameraVertical, CameraZoom and SetMouseInput
	/// have no RewiredButtonKey counterpart.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UIHorizontal")]
	public const int UIHorizontal = 3;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UIVertical")]
	public const int UIVertical = 4;

	/// <summary>
	/// The camera ids are 46 and 47 while CameraZoom below is 30, so related actions don't sit in
	/// one numeric range.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "CameraHorizontal")]
	public const int CameraHorizontal = 46;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "CameraVertical")]
	public const int CameraVertical = 47;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "CameraZoom")]
	public const int CameraZoom = 30;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SetMouseInput")]
	public const int SetMouseInput = 6;

	/// <summary>
	/// PageRight (8) sits below PageLeft (9), the reverse of RewiredButtonKey, where PageLeft is 16
	/// and PageRight is 17.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "PageRight")]
	public const int PageRight = 8;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "PageLeft")]
	public const int PageLeft = 9;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UpgradeBaseItem")]
	public const int UpgradeBaseItem = 10;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SellWeapon")]
	public const int SellWeapon = 14;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "StartGame")]
	public const int StartGame = 15;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "Menu")]
	public const int Menu = 21;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SelectLeftPath")]
	public const int SelectLeftPath = 22;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SelectRightPath")]
	public const int SelectRightPath = 23;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UseSpecialPower1")]
	public const int UseSpecialPower1 = 24;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UseSpecialPower2")]
	public const int UseSpecialPower2 = 25;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UseSpecialPower3")]
	public const int UseSpecialPower3 = 26;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "OpenDaySummay")]
	public const int OpenDaySummay = 27;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UseAirStrike")]
	public const int UseAirStrike = 31;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UseHeal")]
	public const int UseHeal = 32;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UseRegroup")]
	public const int UseRegroup = 33;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UseLooter")]
	public const int UseLooter = 34;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SelectSpecialPower")]
	public const int SelectSpecialPower = 35;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "ReturnToBus")]
	public const int ReturnToBus = 39;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "AttackPosition")]
	public const int AttackPosition = 40;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "TempPause")]
	public const int TempPause = 41;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SelectCharacterPanel")]
	public const int SelectCharacterPanel = 42;

	/// <summary>
	/// SelectItemPanel (44) is declared before SelectPowerPanel (43), so declaration order is not
	/// id order.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SelectItemPanel")]
	public const int SelectItemPanel = 44;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SelectPowerPanel")]
	public const int SelectPowerPanel = 43;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "ShowHighScorePanel")]
	public const int ShowHighScorePanel = 45;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SelectPreviousPower")]
	public const int SelectPreviousPower = 48;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "SelectNextPower")]
	public const int SelectNextPower = 49;

	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "UseSelectedSpecialPower")]
	public const int UseSelectedSpecialPower = 50;

	/// <summary>
	/// 51 is the highest id here, so an array indexed by id needs 52 entries.
	/// </summary>
	[ActionIdFieldInfo(categoryName = "Default", friendlyName = "GameplaycharacterSelect")]
	public const int GameplaycharacterSelect = 51;
}
