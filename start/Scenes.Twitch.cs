using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        public const string TwitchChannel = "survivor_stream";

        private static Servers.ChatServer chatServer;

        // The stand-in chat server, started once for the program on 127.0.0.1.
        public static Servers.ChatServer ChatServer
        {
            get
            {
                if (chatServer == null)
                {
                    chatServer = new Servers.ChatServer(0);
                    chatServer.Start();
                }
                return chatServer;
            }
        }

        // The stream's chat in the Game scene: the chat client on the stand-in chat server, its
        // command parser, the voting manager with the mission vote, the viewer names for new
        // survivors, and on the missions panel the card lock and the countdown of a running vote.
        static partial void GameTwitch(GameObject camera, RectTransform canvas)
        {
            var twitch = new GameObject("Twitch");
            var irc = twitch.AddComponent<TwitchIRC>()
                .Set("server", ChatServer.Host)
                .Set("port", ChatServer.Port)
                .Set("nickName", TwitchChannel);
            irc.channelName = TwitchChannel;
            var missionVoting = twitch.AddComponent<MissionVotingEvent>();
            twitch.AddComponent<VotingManager>().Set("missionVoting", missionVoting).Set("irc", irc);
            twitch.AddComponent<CommandParser>().Set("irc", irc);
            if (Object.FindObjectOfType<ViewerNamePuller>(true) == null)
            {
                new GameObject("Viewer Names").AddComponent<ViewerNamePuller>().Set("irc", irc);
            }

            var missions = canvas.GetComponentInChildren<MissionsPanel>(true);
            var cards = (RectTransform)Fields.Get(missions, "content");
            missions.gameObject.AddComponent<MissionVotingPanel>().Set("cardsCanvas", cards.gameObject.AddComponent<CanvasGroup>());
            var timer = Text("Vote Timer", missions.transform);
            timer.gameObject.AddComponent<Localize>().Term = "Twitch/missions_title";
            timer.gameObject.AddComponent<MissionVotingTimerDisplay>();
        }

        // The menu's logo, which twitches now and then.
        static partial void MainMenuTwitch(GameObject camera, RectTransform canvas)
        {
            var logo = UI("Logo", canvas, new Vector2(600f, 200f)).gameObject.AddComponent<Image>();
            logo.sprite = RunBlankSprite();
            logo.gameObject.AddComponent<MainMenuLogoSwitch>()
                .Set("initial", logo.sprite)
                .Set("twitch", RunBlankSprite())
                .Set("image", logo);
        }
    }
}
