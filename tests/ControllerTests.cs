using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Scenes = Start.Scenes;

namespace Game.Tests
{
    public class ControllerTests : EngineTest
    {
        private Joystick pad;

        private static Player Player => ReInput.players.GetPlayer(0);

        private static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        private static string Glyph(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

        // The game on screen, then a gamepad plugged in and its stick touched.
        private void LoadWithPad()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            pad = ReInput.controllers.AddJoystick("Gamepad");
            TouchStick();
        }

        private void Press(RewiredButtonKey key)
        {
            Player.SetButton(RewiredActionIdHelper.ConvertToId(key), true, pad);
            EngineLoop.Step(EngineLoop.FrameTime);
            Player.SetButton(RewiredActionIdHelper.ConvertToId(key), false, pad);
            EngineLoop.Run(0.3f);
        }

        private static void Stick(MoveDirection direction)
        {
            ExecuteEvents.Execute(Selected, new AxisEventData(EventSystem.current) { moveDir = direction }, ExecuteEvents.moveHandler);
        }

        [Fact]
        public void WithAGamepadTheBaseIsNavigatedWithItsButtonsAndStick()
        {
            // Coming from the menu, whose input has already settled on the keyboard.
            Load("Main Menu");
            EngineLoop.Run(1f);
            Load("Game");
            EngineLoop.Run(0.5f);
            Assert.Equal("<sprite=\"Keyboard Glyphs\" name=\"key_i\">", Glyph("Items"));
            Assert.Null(GameObject.Find("Start Glyph"));

            pad = ReInput.controllers.AddJoystick("Gamepad");
            Player.SetAxis(RewiredConsts.UIVertical, 0.5f, pad);
            EngineLoop.Run(0.5f);
            Player.SetAxis(RewiredConsts.UIVertical, 0f, pad);
            Assert.Equal("<sprite=\"Gamepad Glyphs\" name=\"pad_y\">", Glyph("Items"));
            Assert.Equal(Color.yellow, GameObject.Find("Items").transform.Find("Background").GetComponent<Image>().color);
            Assert.NotNull(GameObject.Find("Start Glyph"));

            var slots = Find<BaseSlotsPanel>();
            Press(RewiredButtonKey.SelectItemPanel);
            Assert.Same(slots.SpawnedItems[0].MyButton.gameObject, Selected);
            Assert.Null(GameObject.Find("Items"));
            Assert.NotNull(GameObject.Find("Panel Hints"));
            Stick(MoveDirection.Right);
            Assert.Same(slots.SpawnedItems[1].MyButton.gameObject, Selected);

            Press(RewiredButtonKey.UICancel);
            Assert.Null(Selected);
            Assert.NotNull(GameObject.Find("Items"));
            Assert.Null(GameObject.Find("Panel Hints"));

            // Back on the pad after the mouse, the base's default button takes the focus.
            ReInput.controllers.Mouse.SetButton(0, true);
            EngineLoop.Run(0.2f);
            TouchStick();
            Assert.Same(Find<StartButton>().GetActiveButton().gameObject, Selected);
            Press(RewiredButtonKey.StartGame);
            Assert.Equal(GUIState.MissionSelect, GUIStateManager.Instance.CurrentState);
            Press(RewiredButtonKey.SelectItemPanel);
            Assert.Null(GameObject.Find("Panel Hints"));
            Assert.Empty(EngineLoop.Errors);
        }

        private void TouchStick()
        {
            Player.SetAxis(RewiredConsts.UIVertical, 0.5f, pad);
            EngineLoop.Run(0.3f);
            Player.SetAxis(RewiredConsts.UIVertical, 0f, pad);
        }

        [Fact]
        public void TheBaseNavigationWaitsWhileThePauseMenuOrTheLayoutOverlayIsOpen()
        {
            LoadWithPad();
            Press(RewiredButtonKey.Menu);
            Assert.True(Find<PauseMenu>().IsExpanded);
            Press(RewiredButtonKey.SelectItemPanel);
            Assert.Null(GameObject.Find("Panel Hints"));
            Press(RewiredButtonKey.Menu);
            Assert.False(Find<PauseMenu>().IsExpanded);

            var overlay = Find<ControllerOverlayPanel>();
            Scenes.Click(GameObject.Find("Controls"));
            EngineLoop.Run(0.5f);
            Assert.True(overlay.IsExpanded);
            Assert.Same(overlay.CancelButton.gameObject, Selected);
            Press(RewiredButtonKey.SelectItemPanel);
            Assert.Null(GameObject.Find("Panel Hints"));

            Press(RewiredButtonKey.UICancel);
            EngineLoop.Run(0.3f);
            Assert.False(overlay.IsExpanded);
            Assert.Null(Selected);
            Press(RewiredButtonKey.SelectItemPanel);
            Assert.NotNull(GameObject.Find("Panel Hints"));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TakingUpTheMouseLeavesThePanelsAndHidesTheGamepadGlyphs()
        {
            LoadWithPad();
            Press(RewiredButtonKey.SelectItemPanel);
            Assert.NotNull(GameObject.Find("Panel Hints"));

            ReInput.controllers.Mouse.SetButton(0, true);
            EngineLoop.Run(0.2f);
            Assert.Null(GameObject.Find("Panel Hints"));
            Assert.Null(Selected);
            Assert.Null(GameObject.Find("Start Glyph"));
            Assert.Equal("<sprite=\"Keyboard Glyphs\" name=\"key_i\">", Glyph("Items"));
        }

        [Fact]
        public void AVisiblePromptTakesTheButtonsFromTheTriggers()
        {
            LoadWithPad();
            Popup.Instance.ShowPrompt(() => { });
            EngineLoop.Run(0.5f);
            Press(RewiredButtonKey.StartGame);
            Assert.Equal(GUIState.Base, GUIStateManager.Instance.CurrentState);
        }
    }
}
