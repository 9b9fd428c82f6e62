/*
 * Tracks whether the daily part boost may be used. MakeBoostAvailable sets the static flag and
 * stores the current UTC time in SaveFactory.CryptedSaveFile under PlayDate.
 * CheckBoostAvailability compares that stored day with today.
 */
using System.Globalization;
using PS.SaveX;
using UnityEngine;

public class DailyPartBoost : MonoBehaviour
{
    public static bool BoostActivated;

    void Start()
    {
        // Any instance starting clears the static flag, even one set earlier by
        // MakeBoostAvailable.
        BoostActivated = false;
    }

    public static void MakeBoostAvailable()
    {
        BoostActivated = true;
        // Written with the invariant culture so the ToDateTime call in CheckBoostAvailability
        // parses it back the same way on any device locale.
        string date = System.Convert.ToString(System.DateTime.UtcNow, CultureInfo.InvariantCulture);
        SaveFactory.CryptedSaveFile.SetString("PlayDate", date);
    }

    public static bool CheckBoostAvailability()
    {
        string savedDate = SaveFactory.CryptedSaveFile.GetString("PlayDate", string.Empty);

        if (savedDate == string.Empty)
            return true;

        System.DateTime playDate = System.Convert.ToDateTime(savedDate, CultureInfo.InvariantCulture);
        System.DateTime actualDate = System.DateTime.UtcNow;

        // Only the UTC calendar day is compared. A save from earlier today gives false, and a save
        // from any other day gives true.
        return playDate.Date != actualDate.Date;
    }
}
