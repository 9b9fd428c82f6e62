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
        }
    }
}
