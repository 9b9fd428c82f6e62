using TMPro;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // The Game scene's pause menu, opened and closed with the menu button, and its back-to-menu
        // button, which asks first when leaving a wave in progress.
        static partial void GamePause(GameObject camera, RectTransform canvas)
        {
            var tween = PanelTween(0.2f, 0.2f);
            var menu = MenuPanel<PauseMenu>("Pause Menu", canvas, tween);
            menu.GetComponent<CanvasGroup>().ignoreParentGroups = true;
            var button = MenuButton(menu.transform.Find("Panel"), "Back To Menu");
            button.onClick.AddListener(button.gameObject.AddComponent<BackToMenuButton>().Set("usePrompts", true).OnPressed);
            new GameObject("Temporary Pause").AddComponent<TemporaryPause>();
            MenuOnlySettings(canvas);

            // The recap of a finished run goes back to the menu by itself after a minute, or at any key.
            RunOnLoaded(() =>
            {
                var recap = Object.FindObjectOfType<RunRecapPanel>(true);
                if (recap != null)
                {
                    var prompt = UI("Any Key Prompt", ((GameObject)Fields.Get(recap, "content")).transform, new Vector2(600f, 60f));
                    prompt.gameObject.AddComponent<TextMeshProUGUI>().gameObject.AddComponent<I2.Loc.Localize>().Term = "interface/any_key_to_menu";
                    prompt.gameObject.AddComponent<DelayedLoadMenu>().Set("delay", 60f);
                }
            });
        }

        // The settings window's language choice is the menu's own; in a game a placeholder stands in
        // its place.
        private static void MenuOnlySettings(RectTransform canvas)
        {
            var window = canvas.Find("Settings Window");
            var language = UI("Language", window, new Vector2(800f, 80f));
            var placeholder = UI("Language Placeholder", window, new Vector2(800f, 80f));
            placeholder.gameObject.AddComponent<TextMeshProUGUI>().gameObject.AddComponent<I2.Loc.Localize>().Term = "interface/language_in_menu";
            window.gameObject.AddComponent<ShowPlaceholderDuringGameplay>()
                .Set("restrictedObject", language.gameObject)
                .Set("placeholderObject", placeholder.gameObject);
        }
    }
}
