/// <summary>
/// Maps the game's button keys to the action ids of the Rewired input configuration.
/// </summary>
public static class RewiredActionIdHelper
{
    /// <summary>
    /// Each key returns the RewiredConsts constant of the same name. A key enum value needs its own
    /// case here, or it falls through to the default.
    /// </summary>
    public static int ConvertToId(RewiredButtonKey key)
    {
        // Every case returns directly, so the order of cases does not matter and no key can match
        // twice.
        switch (key)
        {
            case RewiredButtonKey.UISubmit: return RewiredConsts.UISubmit;
            case RewiredButtonKey.UICancel: return RewiredConsts.UICancel;
            case RewiredButtonKey.SelectLeftPath: return RewiredConsts.SelectLeftPath;
            case RewiredButtonKey.SelectRightPath: return RewiredConsts.SelectRightPath;
            case RewiredButtonKey.UseAirStrike: return RewiredConsts.UseAirStrike;
            case RewiredButtonKey.UseHeal: return RewiredConsts.UseHeal;
            case RewiredButtonKey.UseRegroup: return RewiredConsts.UseRegroup;
            case RewiredButtonKey.UseLooter: return RewiredConsts.UseLooter;
            case RewiredButtonKey.SelectSpecialPower: return RewiredConsts.SelectSpecialPower;
            case RewiredButtonKey.UseSpecialPower1: return RewiredConsts.UseSpecialPower1;
            case RewiredButtonKey.UseSpecialPower2: return RewiredConsts.UseSpecialPower2;
            case RewiredButtonKey.UseSpecialPower3: return RewiredConsts.UseSpecialPower3;
            case RewiredButtonKey.ReturnToBus: return RewiredConsts.ReturnToBus;
            case RewiredButtonKey.OpenDaySummay: return RewiredConsts.OpenDaySummay;
            case RewiredButtonKey.StartGame: return RewiredConsts.StartGame;
            case RewiredButtonKey.Menu: return RewiredConsts.Menu;
            case RewiredButtonKey.PageLeft: return RewiredConsts.PageLeft;
            case RewiredButtonKey.PageRight: return RewiredConsts.PageRight;
            case RewiredButtonKey.SelectPowerPanel: return RewiredConsts.SelectPowerPanel;
            case RewiredButtonKey.SelectCharacterPanel: return RewiredConsts.SelectCharacterPanel;
            case RewiredButtonKey.SelectItemPanel: return RewiredConsts.SelectItemPanel;
            case RewiredButtonKey.ShowHighScorePanel: return RewiredConsts.ShowHighScorePanel;
            case RewiredButtonKey.UseSelectedSpecialPower: return RewiredConsts.UseSelectedSpecialPower;
            case RewiredButtonKey.AttackPosition: return RewiredConsts.AttackPosition;
            case RewiredButtonKey.UpgradeBaseItem: return RewiredConsts.UpgradeBaseItem;
            case RewiredButtonKey.SelectPreviousPower: return RewiredConsts.SelectPreviousPower;
            case RewiredButtonKey.SelectNextPower: return RewiredConsts.SelectNextPower;
            case RewiredButtonKey.GameplaycharacterSelect: return RewiredConsts.GameplaycharacterSelect;
            case RewiredButtonKey.TempPause: return RewiredConsts.TempPause;
            case RewiredButtonKey.SellWeapon: return RewiredConsts.SellWeapon;
            // A key without a case, including an integer cast to the enum outside its named
            // values, returns -1. Callers can spot an unmapped key by the negative result.
            default: return -1;
        }
    }
}
