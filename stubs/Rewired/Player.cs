// Rewired stand-in: Player, whose action buttons and axes the host or a test sets (plain stand-in).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public partial class Player
    {
        internal readonly InputStates actions = new InputStates();

        public Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper(this);
        }

        public int id { get; }

        public string name { get; set; }

        public bool isPlaying { get; set; } = true;

        public ControllerHelper controllers { get; }

        public bool GetButton(int actionId) => isPlaying && actions.Value(ActionIds.Key(actionId)) > 0f;

        public bool GetButton(string actionName) => isPlaying && actions.Value(ActionIds.Key(actionName)) > 0f;

        public bool GetButtonDown(int actionId) => isPlaying && actions.Down(ActionIds.Key(actionId));

        public bool GetButtonDown(string actionName) => isPlaying && actions.Down(ActionIds.Key(actionName));

        public bool GetButtonUp(int actionId) => isPlaying && actions.Up(ActionIds.Key(actionId));

        public bool GetButtonUp(string actionName) => isPlaying && actions.Up(ActionIds.Key(actionName));

        public float GetAxis(int actionId) => isPlaying ? actions.Value(ActionIds.Key(actionId)) : 0f;

        public float GetAxis(string actionName) => isPlaying ? actions.Value(ActionIds.Key(actionName)) : 0f;

        public Vector2 GetAxis2D(int xAction, int yAction) => new Vector2(GetAxis(xAction), GetAxis(yAction));

        public Vector2 GetAxis2D(string xAction, string yAction) => new Vector2(GetAxis(xAction), GetAxis(yAction));

        public bool GetAnyButtonDown() => isPlaying && actions.AnyDown();

        // Host/test side. A given source controller becomes the last active controller.
        public void SetButton(string actionName, bool pressed, Controller source = null) => SetAxis(actionName, pressed ? 1f : 0f, source);

        public void SetButton(int actionId, bool pressed, Controller source = null) => SetAxis(actionId, pressed ? 1f : 0f, source);

        public void SetAxis(string actionName, float value, Controller source = null) => Set(ActionIds.Key(actionName), value, source);

        public void SetAxis(int actionId, float value, Controller source = null) => Set(ActionIds.Key(actionId), value, source);

        private void Set(string key, float value, Controller source)
        {
            actions.Set(key, value);
            if (source != null)
            {
                controllers.SetLastActiveController(source);
            }
        }

        public override string ToString()
        {
            return $"Player {id} ({name})";
        }

        public partial class ControllerHelper
        {
            private readonly Player player;
            private readonly List<Controller> assigned = new List<Controller>();
            internal Controller lastActive;

            internal ControllerHelper(Player player)
            {
                this.player = player;
            }

            public event Action<ControllerAssignmentChangedEventArgs> ControllerAddedEvent;

            public Keyboard Keyboard => ReInput.controllers.Keyboard;

            public Mouse Mouse => ReInput.controllers.Mouse;

            public IEnumerable<Controller> Controllers
            {
                get
                {
                    // This stub always lists the keyboard and mouse first, whether or not they are
                    // assigned, so ContainsController is always true for them, while Rewired lists
                    // them only when the player has them (hasKeyboard, hasMouse).
                    var all = new List<Controller>();
                    all.Add(ReInput.controllers.Keyboard);
                    all.Add(ReInput.controllers.Mouse);
                    all.AddRange(assigned);
                    return all;
                }
            }

            public Controller GetLastActiveController() => lastActive;

            public bool ContainsController(Controller controller) => Controllers.Contains(controller);

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null || assigned.Contains(controller))
                {
                    return;
                }
                if (removeFromOtherPlayers)
                {
                    foreach (Player other in ReInput.players.AllPlayers)
                    {
                        if (other != player)
                        {
                            other.controllers.RemoveController(controller);
                        }
                    }
                }
                assigned.Add(controller);
                ControllerAddedEvent?.Invoke(new ControllerAssignmentChangedEventArgs(player, controller, true));
            }

            public bool RemoveController(Controller controller)
            {
                if (!assigned.Remove(controller))
                {
                    return false;
                }
                if (lastActive == controller)
                {
                    lastActive = null;
                }
                return true;
            }

            // Host/test side: the device the player used last.
            public void SetLastActiveController(Controller controller)
            {
                lastActive = controller;
                ReInput.controllers.lastActive = controller;
            }

            internal void ResetState()
            {
                assigned.Clear();
                lastActive = null;
            }
        }
    }
}
