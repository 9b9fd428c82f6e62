/*
 * Tests the Twitch chat features against a local chat server: viewers' lines are sent through Say,
 * and the game's own posts and whispers are read back from Chat.Messages. Because lines travel
 * over a socket, RunUntil steps frames with short real-time sleeps for up to five seconds of wall
 * time, while Eventually spins for the same time without stepping any frames. A "since" count
 * taken from Chat.Messages before the actions makes the checks ignore messages from earlier in the
 * test.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;
using Scenes = Start.Scenes;

namespace Game.Tests
{
    public class TwitchTests : EngineTest
    {
        private static Servers.ChatServer Chat => Scenes.ChatServer;

        // The Game scene with the streamer's chat connected and joined.
        private static void LoadWithChat()
        {
            // Counting the JOIN lines before loading means only a join made after this Load
            // satisfies the wait.
            int joins = Chat.ReceivedLines.Count(l => l.StartsWith("JOIN"));
            Load("Game");
            Eventually(() => Chat.ReceivedLines.Count(l => l.StartsWith("JOIN")) > joins);
        }

        // What the chat server gets back over the socket.
        private static void Eventually(Func<bool> condition)
        {
            // Waits at most 5000 milliseconds of wall time.
            Assert.True(SpinWait.SpinUntil(condition, 5000));
        }

        private static void Say(string viewer, string text)
        {
            Chat.Say(viewer, Scenes.TwitchChannel, text);
        }

        // Frames run while the chat's lines come in over the socket.
        private static void RunUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            // The limit is wall-clock time, not game time, so the number of frames stepped varies
            // between runs.
            while (!condition() && clock.ElapsedMilliseconds < 5000)
            {
                EngineLoop.Step(EngineLoop.FrameTime);
                // The two millisecond sleep leaves the socket's lines time to arrive between
                // frames.
                Thread.Sleep(2);
            }
            Assert.True(condition());
        }

        private static string[] Replies(string to, int since)
        {
            // Whispers to a viewer are posts starting with "/w name "; messages before index since
            // are skipped.
            return Chat.Messages.Skip(since).Where(m => m.Text.StartsWith("/w " + to + " ")).Select(m => m.Text).ToArray();
        }

        private static MissionCard[] OpenMissionCards()
        {
            // The start button opens the mission cards, and 1.5 seconds lets them spawn.
            Scenes.Click(Find<StartButton>().GetActiveButton());
            EngineLoop.Run(1.5f);
            return Find<MissionsPanel>().SpawnedItems.Cast<MissionCard>().ToArray();
        }

        [Fact]
        public void ChatVotesChooseTheNextMissionWhileTheCardsAreLocked()
        {
            TwitchSetting.Active = true;
            TwitchVotingTimeSetting.Seconds = 10f;
            LoadWithChat();
            var game = RAGameManager.FindInstance();
            int since = Chat.Messages.Count;

            var cards = OpenMissionCards();
            var timer = Find<MissionVotingTimerDisplay>().GetComponent<TextMeshProUGUI>();
            // The 10 second vote reads 9, not 10, after the 1.5 seconds the cards took to open.
            Assert.Equal("CHAT VOTES: 9 S", timer.text);
            // A card click while the vote runs is ignored and the state stays at mission
            // selection.
            Scenes.Click(cards[0].MyButton);
            EngineLoop.Run(0.5f);
            Assert.Equal(GUIState.MissionSelect, GUIStateManager.Instance.CurrentState);

            // Commands are not case-sensitive, and numbers count from 1: "!vote 2" goes to
            // cards[1].
            Say("alice", "!vote 2");
            Say("bob", "!VOTE 2");
            Say("carol", "!vote 3");
            RunUntil(() => cards.Sum(c => c.Votes) == 3);
            Assert.Equal("2 votes", cards[1].transform.Find("Card/Votes/Vote Count").GetComponent<TextMeshProUGUI>().text);
            // A card with no votes hides its vote display.
            Assert.False(cards[0].transform.Find("Card/Votes").gameObject.activeSelf);

            // The vote ends on its own within 15 seconds and the most-voted card, cards[1],
            // becomes the mission.
            EngineLoop.RunUntil(() => GUIStateManager.Instance.CurrentState != GUIState.MissionSelect, 15f);
            Assert.Same(cards[1].Mission, game.MissionManager.SelectedMission);
            var result = "Voting Finished. Selected Mission: " + cards[1].Mission.Name;
            Eventually(() => Chat.Messages.Any(m => m.Text == result));
            // Among the channel's own posts is the echo of the counted vote, and the result is the
            // last one posted.
            var posted = Chat.Messages.Skip(since).Where(m => m.User == Scenes.TwitchChannel).Select(m => m.Text).ToArray();
            Assert.Contains("!vote 2 -> " + cards[1].Mission.Name, posted);
            Assert.Equal(result, posted.Last());
            Assert.Equal("CHOOSE THE NEXT MISSION", timer.text);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void EachViewerVotesOnceForAnOfferedCardAndIsToldWhyNot()
        {
            TwitchSetting.Active = true;
            LoadWithChat();
            int since = Chat.Messages.Count;
            Say("dave", "!vote 1");
            // A vote before any cards are offered gets exactly one whisper, that there is no
            // voting.
            RunUntil(() => Replies("dave", since).Length == 1);

            var cards = OpenMissionCards();
            // Dave's second vote and erin's vote for a card that is not offered are refused, a
            // bare "!vote" gets the usage hint, and "!dance" and "vote 3" get no reply, so erin
            // has exactly two whispers.
            Say("dave", "!vote 1");
            Say("dave", "!vote 2");
            Say("erin", "!vote 4");
            Say("erin", "!vote");
            Say("erin", "!dance");
            Say("erin", "vote 3");
            RunUntil(() => Replies("erin", since).Length == 2);
            Eventually(() => Replies("dave", since).Length == 2);
            Assert.Equal(1, cards[0].Votes);
            Assert.Equal(0, cards[1].Votes + cards[2].Votes);
            Assert.StartsWith("/w dave There is no voting", Replies("dave", since)[0]);
            Assert.StartsWith("/w dave Your vote was not counted", Replies("dave", since)[1]);
            Assert.StartsWith("/w erin Your vote was not counted", Replies("erin", since)[0]);
            Assert.StartsWith("/w erin Vote with !vote x", Replies("erin", since)[1]);

            Scenes.Click(Find<MissionsPanel>().CancelButton);
            EngineLoop.Run(0.5f);
            Eventually(() => Chat.Messages.Last(m => m.User == Scenes.TwitchChannel).Text == "Voting was cancelled");
            // Cancelling posts "Voting was cancelled" and makes the cards' group interactable
            // again.
            Assert.True(cards[0].transform.parent.GetComponent<CanvasGroup>().interactable);
        }

        [Fact]
        public void WithTwitchOffTheCardsStayFreeAndNoVoteStarts()
        {
            LoadWithChat();
            var cards = OpenMissionCards();
            Say("frank", "!vote 1");
            // The name puller still records the viewer, so the line was received, yet no vote is
            // counted.
            RunUntil(() => GameObjectSingleton<ViewerNamePuller>.Instance.ViewerNames.Contains("frank"));
            Assert.Equal(0, cards[0].Votes);

            // With Twitch off, a card click selects its mission directly.
            Scenes.Click(cards[0].MyButton);
            EngineLoop.RunUntil(() => GUIStateManager.Instance.CurrentState != GUIState.MissionSelect, 5f);
            Assert.Same(cards[0].Mission, RAGameManager.FindInstance().MissionManager.SelectedMission);
        }

        [Fact]
        public void NewSurvivorsOfTheNextRunAreNamedAfterViewersOfTheChat()
        {
            TwitchSetting.Active = true;
            LoadWithChat();
            Say("grace", "hi chat");
            Say("heidi", "hello");
            // Two viewers who chatted before the reload become the names of the next load's
            // survivors, compared after sorting.
            RunUntil(() => GameObjectSingleton<ViewerNamePuller>.Instance.ViewerNames.Count() == 2);

            Load("Game");
            var names = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Select(s => s.Character.Representation.FirstName).OrderBy(n => n);
            Assert.Equal(new[] { "grace", "heidi" }, names);
        }
    }
}
