/*
 * Drives whole game scenes through the engine loop and checks that achievements unlock both on the
 * social platform and in the encyclopedia, and that the encyclopedia's state reaches the save
 * file. Each test picks a start (a wave, a run, a daily run, the tutorial or the main menu),
 * changes one game value or platform state, then reads the platform and the encyclopedia back.
 */
using System.Collections.Generic;
using PS.SaveX;
using PS.Social;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AchievementTests : EngineTest
    {
        [Fact]
        public void SurvivingTheNightUnlocksItsAchievementOnThePlatformAndInTheSavedEncyclopedia()
        {
            var game = WaveTests.StartWave();
            // Index 0 of the achievements list is the entry paired below with the survive_night
            // platform id.
            var night = Start.Scenes.Achievements().Objects<AchievementData>()[0];
            EngineLoop.RunUntil(game.IsNight, 90f);
            // The unlock is expected more than 3 and at most 6 seconds into the night, so the
            // first check must read false and the second true.
            EngineLoop.Run(3f);
            Assert.False(SocialPlatformFactory.Instance.IsAchievementUnlocked("achievements.survive_night"));

            EngineLoop.Run(3f);
            Assert.True(SocialPlatformFactory.Instance.IsAchievementUnlocked("achievements.survive_night"));
            Assert.Equal(EncyclopediaUnlockState.Unlocked, Start.Scenes.Encyclopedia().GetUnlockedState(night));

            WaveTests.ReturnByTruck();
            Start.Scenes.ClickStartWave();
            // Reopens the save file from its name once the next wave has started and reads the
            // "enc" dictionary, keyed by the achievement id without its "achievements." prefix.
            var saved = new ES3SaveFile(SaveFactory.SaveFileName).ES.Load<Dictionary<string, int>>("enc");
            Assert.Equal((int)EncyclopediaUnlockState.Unlocked, saved["survive_night"]);
            Assert.Empty(EngineLoop.Errors);
        }

        [Theory]
        [InlineData("run", 50, true)]
        [InlineData("run", 49, false)]
        [InlineData("daily", 50, false)]
        [InlineData("tutorial", 50, false)]
        public void StockpilingUnlocksOnlyAtTheAmountAndNeitherInADailyRunNorInTheTutorial(string mode, int food, bool unlocked)
        {
            // Only a plain run loads the Game scene directly; the daily and tutorial cases go
            // through the main menu.
            if (mode == "run")
            {
                Load("Game");
            }
            else
            {
                Load("Main Menu");
                if (mode == "daily")
                {
                    DailyTests.AwaitDay();
                    DailyTests.OpenPanel();
                    DailyTests.StartDailyRun();
                }
                else
                {
                    Start.Scenes.ClickNewRun();
                }
            }
            EngineLoop.Run(1f);

            var balance = GameBalance.Instance.FoodBalance;
            // Adds the difference so the balance lands exactly on the case's amount: from 20, a
            // case of 50 adds 30 and a case of 49 adds 29.
            balance.AddAmount(food - balance.Amount);
            Assert.Equal(food, balance.Amount);
            Assert.Equal(unlocked, SocialPlatformFactory.Instance.IsAchievementUnlocked("achievements.stockpile_food"));
            // Index 2 is the entry checked against the stockpile_food platform id.
            var pantry = Start.Scenes.Achievements().Objects<AchievementData>()[2];
            Assert.Equal(unlocked, Start.Scenes.Encyclopedia().IsUnlocked(pantry));
        }

        [Fact]
        public void StockpilingScrapUnlocksTheScrapAchievementAndNotTheToolsOne()
        {
            Load("Game");
            EngineLoop.Run(1f);

            var parts = GameBalance.Instance.PartsBalance;
            parts.AddAmount(50 - parts.Amount);
            Assert.True(SocialPlatformFactory.Instance.IsAchievementUnlocked("achievements.stockpile_scrap"));
            Assert.False(SocialPlatformFactory.Instance.IsAchievementUnlocked("achievements.stockpile_tools"));
        }

        [Fact]
        public void AnAchievementTheSignedInPlatformHoldsIsMarkedSeenInTheEncyclopedia()
        {
            // The platform holds the achievement before the menu loads, so the encyclopedia can
            // only learn of it from the platform; the test expects Seen, not Unlocked, while entry
            // 0 stays Locked.
            SocialAccess.Instance.UnlockAchievement("achievements.stockpile_food");
            Load("Main Menu");
            EngineLoop.Run(1f);

            var pantry = Start.Scenes.Achievements().Objects<AchievementData>()[2];
            Assert.Equal(EncyclopediaUnlockState.Seen, Start.Scenes.Encyclopedia().GetUnlockedState(pantry));
            Assert.Equal(EncyclopediaUnlockState.Locked, Start.Scenes.Encyclopedia().GetUnlockedState(Start.Scenes.Achievements().Objects<AchievementData>()[0]));
        }
    }
}
