/*
 * Plays the tutorial the way a new player would. Hint waits until the teacher has finished saying
 * a localized key's text and then clicks it away, and Hints clicks away whatever the teacher says
 * for a span of unscaled time. Says compares the open speech bubble's text with the key's
 * localized text up to its first "{" and also requires the bubble's "talking" field to be false.
 * Time.timeScale assertions show which hints pause the game, and the tutorial state marks each
 * base and map day up to the bus breakdown.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using PS.SaveX;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : EngineTest
    {
        [Fact]
        public void ANewPlayersFirstRunPlaysTheBaseHintsThenTheFirstTutorialDay()
        {
            Load("Main Menu");
            Start.Scenes.ClickNewRun();
            var tutorial = TutorialManager.Instance;
            Assert.True(tutorial.Active);
            Assert.Equal(TutorialState.FirstBase, tutorial.currentState);

            Hint("tutorials/walkthrough_base1_welcome");
            Hint("tutorials/walkthrough_base1_welcome2");
            Hint("tutorials/walkthrough_base1_end_goal");
            Hint("tutorials/walkthrough_base1_day_counter");
            Hint("tutorials/walkthrough_base1_threat_counter");
            // The food bar hint must be fully said before the start click, so the click lands
            // while the hints are still up.
            EngineLoop.RunUntil(() => Says("tutorials/walkthrough_base1_food_bar"), 10f);
            // The teacher's overlay takes the click on the start button while the hints run.
            Start.Scenes.Click(Object.FindObjectOfType<StartButton>().GetActiveButton());
            // The click was taken by the overlay: the state did not move to mission selection.
            Assert.Equal(GUIState.Base, GUIStateManager.Instance.CurrentState);
            Hint("tutorials/walkthrough_base1_food_bar");
            Hint("tutorials/walkthrough_base1_survivor_traits");
            Hint("tutorials/walkthrough_base1_survivor_traits2");
            Hint("tutorials/walkthrough_base1_start_mission");
            EngineLoop.Run(1f);

            Start.Scenes.ClickStartWave();
            var game = RAGameManager.FindInstance();
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            // The tutorial day is the "tutorial_first" mission, with a standard day of 3600
            // seconds and every survivor carrying NeverTires.
            Assert.Equal("tutorial_first", game.MissionManager.SelectedMission.MissionId);
            Assert.Equal(TutorialState.FirstMap, tutorial.currentState);
            Assert.All(SurvivorManager.Instance.AliveSurvivorsInTeam, s => Assert.True(((BuffAccounting)s.BuffAccounting).HasBuff(BuffID.NeverTires)));
            Assert.Equal(3600f, ((TimeBasedWaveProgress)game.DayProgress).StandardDayLength);

            EngineLoop.RunUntil(() => Says("tutorials/walkthrough_game1_camera"), 30f);
            // The camera hint pauses the game; after the movement hint is clicked away, time runs
            // at normal speed again.
            Assert.Equal(0f, Time.timeScale);
            Hint("tutorials/walkthrough_game1_camera");
            var target = Find<TargetArea>();
            Assert.True(target.GetComponent<RemoveFog>().enabled);
            EngineLoop.Run(1f);
            // The camera's first target is compared with the target area in 2D only, ignoring
            // depth.
            Assert.Equal((Vector2)target.transform.position, (Vector2)Find<ProCamera2D>().CameraTargets[0].TargetTransform.position);
            Hint("tutorials/walkthrough_game1_movement");
            EngineLoop.Run(1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Find<TeacherBubble>().IsExpanded);
            Assert.Empty(EngineLoop.Errors);
        }

        [Theory]
        [InlineData(false, "tutorial_first")]
        [InlineData(true, "expedition")]
        public void TheFirstBaseOffersTheTutorialMissionUnlessTheTutorialWasSkipped(bool skip, string offered)
        {
            Load("Main Menu");
            if (skip)
            {
                // Skipping has to happen before ClickNewRun, since the run's missions are offered
                // when it starts.
                TutorialManager.Instance.SetTutorialAsSkipped();
            }
            Start.Scenes.ClickNewRun();

            var missions = RAGameManager.FindInstance().GetAvailableMissions();
            Assert.NotEmpty(missions);
            // Every offered mission has the expected id: "tutorial_first" normally, "expedition"
            // after a skip.
            Assert.All(missions, m => Assert.Equal(offered, m.MissionId));
            // The skipped key is 1 only when the tutorial was skipped.
            Assert.Equal(skip ? 1 : 0, SaveFactory.SaveFile.GetInt(TutorialManager.SkippedKey));
        }

        [Fact]
        public void TheTutorialDaysPlayedLeadToTheBusBreakdownWhereLosingTheSquadFinishesTheTutorialAndSavesIt()
        {
            Load("Main Menu");
            Start.Scenes.ClickNewRun();
            var game = RAGameManager.FindInstance();
            var tutorial = TutorialManager.Instance;
            Hints(15f);
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            Hints(8f);
            // The first day: the squad walks to the marked place and loots the house.
            var target = Find<TargetArea>();
            var player = ReInput.players.GetPlayer(0);
            // The regroup button is held on the mouse controller while the cursor is put on the
            // target, for at most 900 frames or until the target is reached, and released
            // afterwards so no later input finds it held.
            var regroup = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UseRegroup);
            player.SetButton(regroup, true, ReInput.controllers.Mouse);
            for (var frame = 0; frame < 900 && !target.WasReached; frame++)
            {
                // The screen point is worked out again each frame rather than once, so it follows
                // any camera movement.
                Input.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
                EngineLoop.Step(EngineLoop.FrameTime);
            }
            player.SetButton(regroup, false, ReInput.controllers.Mouse);
            Hints(3f);
            LootTheHouse();
            Hints(4f);
            Assert.Equal(TutorialState.SecondBase, tutorial.currentState);
            // The first day ends with the ride home, which leads into the second base.
            WaveTests.ReturnByTruck();

            // The second base: the power the first house hid goes into the first slot.
            Hints(15f);
            // Opens the first power slot's picker, then picks the airstrike cell by Id instead of
            // by position; cells without a power are skipped by the null check.
            Start.Scenes.Click(Find<SpecialPowerSlotsPanel>().SpawnedItems[0].MyButton);
            EngineLoop.Run(0.5f);
            Start.Scenes.Click(Find<SpecialPowerInventoryPanel>().SpawnedItems.Cast<SpecialPowerRepresentation>().First(c => c.SpecialPower?.Id == "airstrike").MyButton);
            Hints(5f);
            Assert.Equal("airstrike", SpecialPowerSlotManager.Instance.Slots[0].EquippedContent.Id);

            // The second day: the house hides the map piece, and the power is used once its energy is full.
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            Assert.Equal(TutorialState.SecondMap, tutorial.currentState);
            Hints(5f);
            var energy = SpecialPowerSlotManager.Instance.Slots[0].EnergyTypeToUse;
            // Waits up to 120 seconds for the slot's energy to fill before the power is used.
            EngineLoop.RunUntil(() => energy.AvailableTokens == energy.MaxAmount, 120f);
            Start.Scenes.UsePowerOnMap();
            Hints(2f);
            // Using the power once completes the use-power objective.
            Assert.Equal(1f, Find<MissionBasedObjectiveSysten>().CurrentObjectives.OfType<UseSpecialPowerObjetive>().Single().Progress);
            LootTheHouse();
            // Up to 30 one-second rounds of hints, ending early once the bus breakdown state is
            // reached.
            for (var second = 0; second < 30 && tutorial.currentState != TutorialState.BusBreakdown; second++)
            {
                Hints(1f);
            }
            // The second house's piece raises the project's "Map Pieces" count to one.
            Assert.Equal(1, Start.Scenes.ProjectAsset<MapPieceManager>("Map Pieces").CurrentPieces);
            Hints(5f);
            // Back at the truck the bus breaks down: the squad stays out for the night's wave.
            Start.Scenes.ClickBackToTruck();
            Hint("tutorials/walkthrough_end_breakdown");
            Hint("tutorials/walkthrough_end_breakdown_2");
            // Passing true includes inactive objects, so the search finds the button even when
            // hidden, and the assertion requires it hidden.
            Assert.False(Object.FindObjectOfType<BackToTruckButton>(true).isActiveAndEnabled);

            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                // Unblockable damage of 10000 to every survivor wipes out the squad.
                survivor.DealDamage(new Damage { damage = 10000f, damageType = DamageType.Unblockable });
            }
            EngineLoop.RunUntil(() => Says("tutorials/walkthrough_end_survivors_died"), 60f);

            // Losing the squad completes the tutorial, ends it, unlocks the achievement and leaves
            // the skipped key at 0.
            Assert.True(TutorialManager.IsTutorialComplete);
            Assert.False(TutorialManager.Instance.Active);
            Assert.True(PS.Social.SocialPlatformFactory.Instance.IsAchievementUnlocked("achievements.finish_tutorial"));
            Assert.Equal(0, SaveFactory.SaveFile.GetInt(TutorialManager.SkippedKey));
            // The last hint pauses the game until it is clicked away.
            Assert.Equal(0f, Time.timeScale);
            Hint("tutorials/walkthrough_end_survivors_died");
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheTutorialIndexListsThePagesAndAPagesButtonShowsItUntilRead()
        {
            Load("Main Menu");
            Start.Scenes.Click(GameObject.Find("Tutorials"));
            EngineLoop.Run(1f);
            var entries = Object.FindObjectsOfType<TutorialIndexBubble>();
            // Two entries; the first shows its two page texts and its title, upper-cased and in
            // this order, with one animated preview.
            Assert.Equal(2, entries.Length);
            var texts = entries[0].GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();
            Assert.Equal(new[] { "tutorials/page_base_items", "tutorials/page_item_upgrades", "tutorials/page_base_items_title" }.Select(k => Loca.Get(k).ToUpper()), texts);
            Assert.Single(entries[0].GetComponentsInChildren<GifPlayer>());

            Start.Scenes.ClickNewRun();
            Hints(15f);
            var button = GameObject.Find("Base Items Tutorial");
            var bubble = Find<TutorialInfoBubble>();
            Start.Scenes.Click(button);
            EngineLoop.Run(1f);
            Assert.Equal(0f, Time.timeScale);
            // The page counter starts at "1/2"; the second Next goes past the last page.
            Assert.Equal("1/2", bubble.transform.Find("Page Number").GetComponent<TextMeshProUGUI>().text);
            Start.Scenes.Click(GameObject.Find("Next"));
            EngineLoop.Run(1f);
            Assert.Equal(Loca.Get("tutorials/page_item_upgrades").ToUpper(), bubble.transform.Find("Text").GetComponent<TextMeshProUGUI>().text);
            Start.Scenes.Click(GameObject.Find("Next"));
            EngineLoop.Run(1f);

            // Closing the pages resumes time, hides the button for good and stores 1 under
            // "Tutorial Base Items".
            Assert.Equal(1f, Time.timeScale);
            Assert.False(button.activeSelf);
            Assert.Equal(1, SaveFactory.SaveFile.GetInt("Tutorial Base Items"));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AfterTheTutorialTheSpecializationChoiceGetsTheTeachersHintsUntilTheyAreDone()
        {
            // A saved tutorial key of 1 counts as having played the tutorial; New Run is clicked
            // directly and the test waits for the meta tree panel to open.
            SaveFactory.SaveFile.SetInt(TutorialManager.SaveKey, 1);
            Load("Main Menu");
            Start.Scenes.Click(GameObject.Find("New Run"));
            EngineLoop.RunUntil(() => Find<MetaTreePanel>().IsExpanded, 10f);

            Hint("tutorials/walkthrough_specialization_start");
            Hint("tutorials/walkthrough_specialization_end");
            EngineLoop.Run(1f);
            Assert.True(TutorialManager.IsSpecTutorialComplete);
            Assert.False(Find<TeacherBubble>().IsExpanded);
            // The tree's snap to its first node, which the completion starts, belongs to the meta job.
            Assert.DoesNotContain(EngineLoop.Errors, e => e.StackTrace.Contains("Tutorial") || e.StackTrace.Contains("Teacher"));
        }

        // What the player does with the teacher's hints for a while: clicks each away, the one
        // still being said at the end too, and lets the teacher's overlay fade.
        internal static void Hints(float seconds)
        {
            // Unscaled time keeps moving while a hint pauses the game. Hints(5) started at 100
            // runs to 105, and keeps going while a bubble still shows text, up to 115 at the
            // latest.
            var end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end || (!string.IsNullOrEmpty(Said()) && Time.unscaledTime < end + 10f))
            {
                EngineLoop.Run(0.3f);
                // Clicked once the teacher has said it to its end, as a player who reads it.
                var bubble = Object.FindObjectsOfType<TeacherSpeechBubble>().FirstOrDefault(b => b.IsExpanded);
                // The "talking" field is read by name; a bubble still being spoken is not clicked.
                if (bubble != null && !(bool)Start.Fields.Get(bubble, "talking"))
                {
                    // The button is held down for one frame and released for the next.
                    Input.SetMouseButton(0, true);
                    EngineLoop.Step(EngineLoop.FrameTime);
                    Input.SetMouseButton(0, false);
                    EngineLoop.Step(EngineLoop.FrameTime);
                }
            }
            // A last half second lets the overlay fade.
            EngineLoop.Run(0.5f);
        }

        // A loot click on the day's house, and its search to the end.
        private static void LootTheHouse()
        {
            // The first house that has not been looted yet.
            var house = Object.FindObjectsOfType<LootableHouse>().First(h => !h.WasLootet);
            Start.Scenes.ClickLoot(house.transform.position);
            EngineLoop.RunUntil(() => house.WasLootet, 30f);
        }

        // What the teacher says: the text of its open speech bubble.
        private static string Said()
        {
            var bubble = Object.FindObjectsOfType<TeacherSpeechBubble>().FirstOrDefault(b => b.IsExpanded);
            // Null when no bubble is open, otherwise the text of its first text child.
            return bubble == null ? null : bubble.GetComponentInChildren<TextMeshProUGUI>().text;
        }

        // Whether the teacher has said the key's text (up to the first value the hint fills in) to its end.
        private static bool Says(string key)
        {
            var bubble = Object.FindObjectsOfType<TeacherSpeechBubble>().FirstOrDefault(b => b.IsExpanded);
            // Localized text such as "Day {0} begins" matches on "Day ". When no bubble is open,
            // Said gives null and the comparison fails, so the field read is never reached with a
            // null bubble.
            return Said()?.StartsWith(Loca.Get(key).Split('{')[0]) == true && !(bool)Start.Fields.Get(bubble, "talking");
        }

        // Waits until the teacher has said the hint, then clicks it away.
        private static void Hint(string key)
        {
            EngineLoop.RunUntil(() => Says(key), 30f);
            // Passing Said() as the message makes a failure report what the teacher was saying
            // instead.
            Assert.True(Says(key), Said());
            // A tenth of a second passes before the click is given.
            EngineLoop.Run(0.1f);
            Input.SetMouseButton(0, true);
            EngineLoop.Step(EngineLoop.FrameTime);
            Input.SetMouseButton(0, false);
            EngineLoop.Step(EngineLoop.FrameTime);
        }
    }
}
