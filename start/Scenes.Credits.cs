/*
 * Builds the main menu's credits. MainMenuCredits makes sure the camera has a ProCamera2D, turns
 * off the aspect-ratio zoom component, and configures a CreditsManager with two credited
 * characters. It also builds the CreditsMenu with its background, panel and CreditDisplay fields.
 * The credits button opens the menu and starts the manager; the skip button runs the skip
 * component and then the menu's back handler. Credit wraps each entry around a new transform at
 * the given position, and Label makes 600 by 60 Text fields.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The credits of the main menu: the credits button opens the credits panel and walks the
        // camera through the credited characters; the skip button ends the walk and closes the panel.
        static partial void MainMenuCredits(GameObject camera, RectTransform canvas)
        {
            // Added only when missing, so a camera that already has one is not given a second.
            if (camera.GetComponent<ProCamera2D>() == null)
            {
                camera.AddComponent<ProCamera2D>();
            }
            var aspectZoom = camera.GetComponent<AdjustCamZoomFromAspectRatio>();
            if (aspectZoom != null)
            {
                // The credits zoom the camera themselves.
                aspectZoom.enabled = false;
            }

            // Arguments are name, credit lines, position, zoom, rotation and override focus time;
            // the first passes -1 and the second 2 for the override, next to the manager's
            // focusTime of 3 set below.
            var credits = new[]
            {
                Credit("The team", new[] { "Game design", "Programming", "Art" }, new Vector3(8f, 0f, 0f), 3f, 5f, -1f),
                Credit("Our players", new[] { "Testing", "Feedback" }, new Vector3(-8f, 3f, 0f), 4f, -5f, 2f)
            };
            var manager = new GameObject("Credits Manager").AddComponent<CreditsManager>();
            // originTarget is a fresh empty transform, which Unity places at the world origin.
            manager.Set("originTarget", new GameObject("Credits Origin").transform)
                .Set("deadlyDaysCredits", credits)
                .Set("focusTime", 3f)
                .Set("zoomDuration", 0.5f)
                .Set("zoomEaseType", Ease.InOutQuad);

            var root = UI("Credits Menu", canvas, new Vector2(1920f, 1080f));
            var background = UI("Background", root, new Vector2(1920f, 1080f)).gameObject.AddComponent<CanvasGroup>();
            var panel = UI("Panel", root, new Vector2(800f, 600f));
            var tween = PanelTween(0.2f, 0.2f, Ease.OutQuad, Ease.OutQuad);
            var menu = root.gameObject.AddComponent<CreditsMenu>()
                .Set("tweenSetting", tween)
                .Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>())
                .Set("background", background)
                .Set("panel", panel);

            // Three credit fields, as many as the longest credit's lines; the second credit has
            // only two.
            var creditLines = new[] { Label("Credit 1", panel), Label("Credit 2", panel), Label("Credit 3", panel) };
            panel.gameObject.AddComponent<CreditDisplay>()
                .Set("NameField", Label("Name", panel))
                .Set("imageField", UI("Portrait", panel, new Vector2(200f, 200f)).gameObject.AddComponent<Image>())
                .Set("creditFields", creditLines);

            var open = UI("Credits Button", canvas, new Vector2(300f, 80f)).gameObject.AddComponent<Button>();
            // UnityEvent listeners fire in the order added, so the menu is forced open before
            // InitiateCredits runs.
            open.onClick.AddListener(() => menu.ForceState(true));
            open.onClick.AddListener(manager.InitiateCredits);

            var skip = UI("Skip Button", canvas, new Vector2(200f, 80f)).gameObject.AddComponent<Button>();
            var skipper = skip.gameObject.AddComponent<CreditsSkipButton>();
            skip.onClick.AddListener(skipper.Skip);
            // Skip runs before HandleBackButton, so the walk is ended before the panel closes.
            skip.onClick.AddListener(menu.HandleBackButton);

            // The manager hides the credits button and shows the skip button while the credits
            // run.
            manager.Set("thingsToHide", new[] { open.gameObject })
                .Set("thingsToShow", new[] { skip.gameObject });
        }

        private static GameCredit Credit(string name, string[] lines, Vector3 position, float zoom, float rotation, float focusTime)
        {
            // Each credited character is a bare transform named "Credited " plus the name, e.g.
            // "Credited The team" at (8, 0, 0).
            var character = new GameObject("Credited " + name).transform;
            character.position = position;
            return new GameCredit
            {
                PersonName = name,
                Credits = lines,
                InGameCharacter = character,
                CharacterSprite = new Sprite { name = name },
                FocusZoom = zoom,
                FocusRotation = rotation,
                OverrideFocusTime = focusTime
            };
        }

        private static Text Label(string name, Transform parent)
        {
            return UI(name, parent, new Vector2(600f, 60f)).gameObject.AddComponent<Text>();
        }
    }
}
