/*
 * Sends survivors away on night missions from the night mission window and checks what comes back
 * after the day. Every helper finds children of NightMissionGUI by their object names. Buttons and
 * MissionNames first run the engine a tenth of a second, so the window has rebuilt its lists after
 * the last click. A survivor who is sent is moved to (1000, 1000, 1000); the first test uses that
 * position to tell the sent survivor from the rest of the squad.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class NightMissionTests : EngineTest
    {
        [Fact]
        public void ASurvivorSentOnANightMissionIsAwayForTheDayAndComesBackWithItsReward()
        {
            Load("Game");
            var survivors = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;
            var parts = GameBalance.Instance.PartsBalance.Amount;
            ToggleMission("Supply Run");
            // Both team survivors can be assigned before anyone is sent.
            Assert.Equal(2, Buttons("Available Survivors").Length);

            // Clicking an available survivor moves it to the assigned list.
            Start.Scenes.Click(Buttons("Available Survivors")[0]);
            Assert.Single(Buttons("Assigned Survivors"));
            Assert.Equal("100%", Text("Success Chance"));
            // The modifiers text lists each rule of the mission; Supply Run allows at most one
            // survivor.
            Assert.Equal("At most 1 survivor", Text("Modifiers"));
            Start.Scenes.Click(Window().Find("Send"));
            // Sending parks the survivor far off the map at (1000, 1000, 1000), which picks it out
            // from the squad.
            var sent = survivors.Where(s => s.transform.position == Vector3.one * 1000).ToArray();
            Assert.Single(sent);
            // Experience before the mission, to compare with the value after its return.
            var experience = sent[0].Character.Stats.Experience;
            // A mission already running is not listed again until its survivor is back.
            Assert.DoesNotContain("Supply Run", MissionNames());

            var game = RAGameManager.FindInstance();
            LootingTests.WithoutKillDrops();
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            // Waits for the squad that stayed home to appear, then checks that the sent survivor
            // stays hidden.
            EngineLoop.RunUntil(() => survivors.Except(sent).All(s => s.IsVisible), 30f);
            Assert.False(sent[0].IsVisible);
            WaveTests.ReturnByTruck();
            // After the wave the survivor has left the parking spot and earned experience.
            Assert.NotEqual(Vector3.one * 1000, sent[0].transform.position);
            Assert.True(sent[0].Character.Stats.Experience > experience);
            // The reward is 30 or 60 parts, so either amount passes.
            Assert.Contains(GameBalance.Instance.PartsBalance.Amount - parts, new[] { 30f, 60f });
            Assert.Contains("Supply Run", MissionNames());
            // One wave has been played, and the mission is offered again.
            Assert.Equal(1, game.WaveInfo.WaveNumber);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheModifiersBoundTheSquadSentAndSetTheDaysAway()
        {
            Load("Game");
            var sender = Find<NightMissionSender>();
            ToggleMission("Supply Run");
            Start.Scenes.Click(Buttons("Available Survivors")[0]);
            // The first click rebuilds the list, so index 0 now refers to the other survivor and
            // both end up assigned.
            Start.Scenes.Click(Buttons("Available Survivors")[0]);
            Assert.Equal(2, Buttons("Assigned Survivors").Length);
            // Two survivors break Supply Run's limit of one, so Send is disabled until one is
            // removed.
            Assert.False(Window().Find("Send").GetComponent<Button>().interactable);

            Start.Scenes.Click(Buttons("Assigned Survivors")[0]);
            Assert.Single(Buttons("Assigned Survivors"));
            Assert.True(Window().Find("Send").GetComponent<Button>().interactable);

            // Switching missions clears the assigned survivors.
            ToggleMission("Hospital Raid");
            Assert.Empty(Buttons("Assigned Survivors"));
            Start.Scenes.Click(Buttons("Available Survivors")[0]);
            // Hospital Raid with one survivor shows a 17% chance, and its modifiers list three
            // rules, one per line.
            Assert.Equal("17%", Text("Success Chance"));
            Assert.Equal("At least 1 survivor\nTakes 2 days\nSurvivors die if it fails", Text("Modifiers"));
            Start.Scenes.Click(Window().Find("Send"));
            // The Hospital Raid modifier sets the running mission to two days remaining.
            Assert.Equal(2, sender.RunningMissions.Single().DaysRemaining);
        }

        private static Transform Window()
        {
            return Find<NightMissionGUI>().transform;
        }

        private static void ToggleMission(string name)
        {
            EngineLoop.Run(0.1f);
            // Picks the mission button whose label matches the name exactly. First throws when no
            // mission has that name.
            var button = Window().Find("Missions").GetComponentsInChildren<NightMissionButton>().First(b => b.GetComponentInChildren<Text>().text == name);
            // The click goes to the button's Toggle, which selects the mission in the window.
            Start.Scenes.Click(button.GetComponentInChildren<Toggle>());
            EngineLoop.Run(0.1f);
        }

        private static string[] MissionNames()
        {
            EngineLoop.Run(0.1f);
            // Labels are read after the refresh, so a mission sent just before is already missing
            // from the list.
            return Window().Find("Missions").GetComponentsInChildren<NightMissionButton>().Select(b => b.GetComponentInChildren<Text>().text).ToArray();
        }

        private static Button[] Buttons(string container)
        {
            EngineLoop.Run(0.1f);
            return Window().Find(container).GetComponentsInChildren<Button>();
        }

        private static string Text(string name)
        {
            // No refresh runs here, so the text is read as the window shows it at that moment.
            return Window().Find(name).GetComponent<Text>().text;
        }
    }
}
