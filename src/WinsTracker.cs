/*
 * Keeps total wins, the current win streak and the best streak in SaveFactory.CryptedSaveFile.
 * Each property reads or writes the save file on every access, so nothing is cached here. Changes
 * are written to disk only when Save is called.
 */
using PS.SaveX;
using UnityEngine;

public class WinsTracker : GameObjectSingleton<WinsTracker> {
    #region Progression
    readonly string totalWinsKey = "totalWins";
    readonly string streakWinsKey = "currentStreakWins";
    readonly string maxStreakWinsKey = "highestStreakWins";

    #endregion

    #region Properties

    public int TotalGamesWon {
        get => SaveFactory.CryptedSaveFile.GetInt(totalWinsKey);
        private set => SaveFactory.CryptedSaveFile.SetInt(totalWinsKey, value);
    }

    public int CurrentWonGamesStreak {
        get => SaveFactory.CryptedSaveFile.GetInt(streakWinsKey);
        private set => SaveFactory.CryptedSaveFile.SetInt(streakWinsKey, value);
    }

    public int HighestWonGamesStreak {
        get => SaveFactory.CryptedSaveFile.GetInt(maxStreakWinsKey);
        private set => SaveFactory.CryptedSaveFile.SetInt(maxStreakWinsKey, value);
    }

    #endregion

    #region Public
    /// <summary>
    /// Each increment is a read followed by a write. For example, streak 4 and best 4 become streak
    /// 5 and best 5.
    /// </summary>
    public void RegisterGameWin() {
        TotalGamesWon++;
        CurrentWonGamesStreak++;
        if(CurrentWonGamesStreak > HighestWonGamesStreak) {
            HighestWonGamesStreak = CurrentWonGamesStreak;
        }
        
        SaveFactory.CryptedSaveFile.Save();
    }

    /// <summary>
    /// The total and the best streak stay unchanged.
    /// </summary>
    public void EndWinStreak() {
        CurrentWonGamesStreak = 0;
        SaveFactory.CryptedSaveFile.Save();
    }
    #endregion
}
