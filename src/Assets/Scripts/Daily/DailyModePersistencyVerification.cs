/*
 * Records in the save file which daily was last played, and compares it with the current daily to
 * report whether it was already played, not yet played, or not yet known. The current daily's
 * started string serves as its identifier. CheckForExistingPersistencyFlag must run before
 * SetTodayAsPlayed, because only the check sets TodaysDate.
 */
using System;
using RogueArchitect.Save;

namespace Assets.Scripts.Daily
{
    public static class DailyModePersistencyVerification
    {
        private static string SaveKey = "lastPlayedDaily";
        private static string TodaysDate { get; set; }

        public static void SetTodayAsPlayed() 
        {
            LastPlayedDaily = TodaysDate;
            PS.SaveX.SaveFactory.SaveFile.Save();
        }

        public static string LastPlayedDaily
        {
            get => PS.SaveX.SaveFactory.SaveFile.GetString(SaveKey, "");
            set => PS.SaveX.SaveFactory.SaveFile.SetString(SaveKey, value);
        }

        public static void CheckForExistingPersistencyFlag(Action existingCallback, Action notFoundCallback, Action stillWaitingCallback)
        {
            var dailyInfo = GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation;
            TodaysDate = (dailyInfo == null || !dailyInfo.Valid)
                ? ""
                : dailyInfo.started ?? "";

            var lastPlayedDaily = LastPlayedDaily;
            // Reached when no valid daily is loaded or its started value is missing. Only the
            // waiting callback runs, and the saved value is not compared.
            if (TodaysDate == "")
            {
                stillWaitingCallback?.Invoke();
                return;
            }

            if (TodaysDate == lastPlayedDaily)
                existingCallback?.Invoke();
            else
                notFoundCallback?.Invoke();
        }
    }
}
