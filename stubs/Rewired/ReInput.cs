// Rewired stand-in: ReInput with its players, controllers and controller events; devices are added and driven by the host or a test (plain stand-in).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static partial class ReInput
    {
        public const int SystemPlayerId = 9999999;

        static ReInput()
        {
            EngineLoop.AddTicker(EndFrame, TickPhase.LateUpdate);
            EngineLoop.ResetHooks += ResetDevices;
        }

        /// <summary>
        /// Always true in this stub, whereas Rewired's ReInput.isReady stays false until its Input
        /// Manager has initialized.
        /// </summary>
        public static bool isReady => true;

        public static PlayerHelper players { get; } = new PlayerHelper();

        public static ControllerHelper controllers { get; } = new ControllerHelper();

        private static void EndFrame()
        {
            foreach (Player player in players.AllPlayers)
            {
                player.actions.EndFrame();
            }
            foreach (Controller controller in controllers.Controllers)
            {
                controller.buttons.EndFrame();
            }
        }

        // Back to a keyboard and a mouse, no joysticks, nothing pressed.
        public static void ResetDevices()
        {
            foreach (Player player in players.AllPlayers)
            {
                player.actions.Clear();
                player.isPlaying = true;
                player.controllers.ResetState();
            }
            controllers.ResetState();
        }

        public sealed partial class PlayerHelper
        {
            private readonly List<Player> list = new List<Player>();

            internal PlayerHelper()
            {
                SystemPlayer = new Player(SystemPlayerId, "SystemPlayer");
                list.Add(new Player(0, "Player0"));
            }

            public Player SystemPlayer { get; }

            public IList<Player> AllPlayers => list.Concat(new[] { SystemPlayer }).ToList();

            // A player id past the ones made so far adds players up to it.
            public Player GetPlayer(int playerId)
            {
                // Rewired itself has only the players set up in its Input Manager and returns null
                // for any other id. This stub instead makes new players on demand.
                if (playerId == SystemPlayerId)
                {
                    return SystemPlayer;
                }
                if (playerId < 0)
                {
                    return null;
                }
                while (list.Count <= playerId)
                {
                    list.Add(new Player(list.Count, "Player" + list.Count));
                }
                return list[playerId];
            }

            public Player GetPlayer(string playerName)
            {
                return AllPlayers.FirstOrDefault(p => p.name == playerName);
            }
        }

        public sealed partial class ControllerHelper
        {
            private readonly List<Joystick> joysticks = new List<Joystick>();
            private int nextJoystickId;
            internal Controller lastActive;

            internal ControllerHelper()
            {
            }

            public Keyboard Keyboard { get; } = new Keyboard();

            public Mouse Mouse { get; } = new Mouse();

            public IEnumerable<Controller> Controllers => new Controller[] { Keyboard, Mouse }.Concat(joysticks).ToList();

            public Controller GetLastActiveController() => lastActive;

            // Host/test side: plugs in a joystick, which goes to player 0 like Rewired's auto-assignment.
            public Joystick AddJoystick(string name, string hardwareName = null)
            {
                var joystick = new Joystick(nextJoystickId++, name, hardwareName);
                joysticks.Add(joystick);
                players.GetPlayer(0).controllers.AddController(joystick, true);
                return joystick;
            }

            public void SetLastActiveController(Controller controller)
            {
                lastActive = controller;
                foreach (Player player in players.AllPlayers)
                {
                    if (controller == null || player.controllers.ContainsController(controller))
                    {
                        player.controllers.lastActive = controller;
                    }
                }
            }

            internal void ResetState()
            {
                joysticks.Clear();
                nextJoystickId = 0;
                lastActive = null;
                Keyboard.buttons.Clear();
                Mouse.buttons.Clear();
                Mouse.screenPosition = Vector2.zero;
            }
        }
    }
}
