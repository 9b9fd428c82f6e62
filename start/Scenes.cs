/*
 * Builds the Main Menu and Game scenes entirely in code and supplies the shared pieces their
 * builders use. Register maps scene names to the two builders; each builder makes the camera and
 * canvas first, then the screen cover and settings, and passes the camera and canvas to every
 * builder in turn. Hold and Click imitate a mouse press on a UI object: they check that the
 * object's canvas groups let raycasts through, switch to a higher-sorted visible graphic covering
 * the object's position, and send the pointer events in the EventSystem's order. UI, PanelTween
 * and Font are small factories used across the builders.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    // The scenes the code loads by name, each built as its scene file would hold it.
    public static partial class Scenes
    {
        public static void Register()
        {
            // The keys must match the names the code loads; calling Register again only overwrites
            // the same two entries.
            EngineLoop.Scenes["Main Menu"] = BuildMainMenu;
            EngineLoop.Scenes["Game"] = BuildGame;
        }

        public static void BuildMainMenu()
        {
            // The camera and canvas come first because every later builder takes them; the rest
            // run in the order written, so objects appear in that order.
            var camera = Camera();
            var canvas = Canvas();
            Transition();
            Pistol();
            WeaponTypes();
            Settings(canvas);
            MainMenu(camera, canvas);
            MainMenuRunMods(camera, canvas);
            MainMenuMeta(camera, canvas);
            MainMenuCredits(camera, canvas);
            MainMenuAudio(camera, canvas);
            MainMenuLeaderboard(camera, canvas);
            MainMenuDaily(camera, canvas);
            MainMenuSave(camera, canvas);
            MainMenuTutorial(camera, canvas);
            MainMenuEncyclopedia(camera, canvas);
            MainMenuTwitch(camera, canvas);
            MainMenuSquad(camera, canvas);
        }

        public static void BuildGame()
        {
            var camera = Camera();
            var canvas = Canvas();
            // Transition returns at once if a manager already exists, so loading Game after Main
            // Menu reuses it.
            Transition();
            Settings(canvas);
            GameRun(camera, canvas);
            GameMap(camera, canvas);
            GameMissions(camera, canvas);
            GameNightMissions(camera, canvas);
            GameObjectives(camera, canvas);
            GameRunMods(camera, canvas);
            GameUiKit(camera, canvas);
            GameWeapons(camera, canvas);
            GameSquad(camera, canvas);
            GameEconomy(camera, canvas);
            GameBase(camera, canvas);
            GameAudio(camera, canvas);
            GameRendering(camera, canvas);
            GameCamera(camera, canvas);
            GameInfra(camera, canvas);
            GamePause(camera, canvas);
            GameLeaderboard(camera, canvas);
            GameDaily(camera, canvas);
            GameTutorial(camera, canvas);
            GameAchievements(camera, canvas);
            GameEncyclopedia(camera, canvas);
            GameMonetize(camera, canvas);
            GameTwitch(camera, canvas);
            GameController(camera, canvas);
            GamePowers(camera, canvas);
            GameZombies(camera, canvas);
            GameCombat(camera, canvas);
            GameLooting(camera, canvas);
            GameMerchant(camera, canvas);
            GameFinalWave(camera, canvas);
            GameRoster(camera, canvas);
            GameLeveling(camera, canvas);
            GameModifierManager(camera, canvas);
        }

        // Each job's part of a scene is built in its own file.
        static partial void MainMenu(GameObject camera, RectTransform canvas);

        static partial void MainMenuRunMods(GameObject camera, RectTransform canvas);

        static partial void MainMenuMeta(GameObject camera, RectTransform canvas);

        static partial void MainMenuCredits(GameObject camera, RectTransform canvas);

        static partial void MainMenuAudio(GameObject camera, RectTransform canvas);

        static partial void MainMenuTutorial(GameObject camera, RectTransform canvas);

        static partial void MainMenuEncyclopedia(GameObject camera, RectTransform canvas);

        static partial void GameRun(GameObject camera, RectTransform canvas);

        static partial void GameMap(GameObject camera, RectTransform canvas);

        static partial void GameMissions(GameObject camera, RectTransform canvas);

        static partial void GameNightMissions(GameObject camera, RectTransform canvas);

        static partial void GameObjectives(GameObject camera, RectTransform canvas);

        static partial void GameRunMods(GameObject camera, RectTransform canvas);

        static partial void GameUiKit(GameObject camera, RectTransform canvas);

        static partial void GameWeapons(GameObject camera, RectTransform canvas);

        static partial void GameSquad(GameObject camera, RectTransform canvas);

        static partial void MainMenuSquad(GameObject camera, RectTransform canvas);
        static partial void GameEconomy(GameObject camera, RectTransform canvas);

        static partial void GameBase(GameObject camera, RectTransform canvas);

        static partial void GameAudio(GameObject camera, RectTransform canvas);

        static partial void GameRendering(GameObject camera, RectTransform canvas);

        static partial void GameCamera(GameObject camera, RectTransform canvas);

        static partial void GameInfra(GameObject camera, RectTransform canvas);

        static partial void GamePause(GameObject camera, RectTransform canvas);
        static partial void MainMenuLeaderboard(GameObject camera, RectTransform canvas);

        static partial void MainMenuDaily(GameObject camera, RectTransform canvas);

        static partial void MainMenuSave(GameObject camera, RectTransform canvas);

        static partial void GameLeaderboard(GameObject camera, RectTransform canvas);

        static partial void GameDaily(GameObject camera, RectTransform canvas);
        static partial void GameTutorial(GameObject camera, RectTransform canvas);

        static partial void GameAchievements(GameObject camera, RectTransform canvas);

        static partial void GameEncyclopedia(GameObject camera, RectTransform canvas);

        static partial void MainMenuTwitch(GameObject camera, RectTransform canvas);

        static partial void GameMonetize(GameObject camera, RectTransform canvas);

        static partial void GameTwitch(GameObject camera, RectTransform canvas);

        static partial void GameController(GameObject camera, RectTransform canvas);

        static partial void GamePowers(GameObject camera, RectTransform canvas);

        static partial void GameZombies(GameObject camera, RectTransform canvas);

        static partial void GameCombat(GameObject camera, RectTransform canvas);

        static partial void GameLooting(GameObject camera, RectTransform canvas);

        static partial void GameMerchant(GameObject camera, RectTransform canvas);

        static partial void GameFinalWave(GameObject camera, RectTransform canvas);

        static partial void GameRoster(GameObject camera, RectTransform canvas);

        static partial void GameLeveling(GameObject camera, RectTransform canvas);
        static partial void GameModifierManager(GameObject camera, RectTransform canvas);

        public static GameObject Camera()
        {
            // Tagged MainCamera so that Camera.main finds it; a z of -10 keeps it in front of a 2D
            // world at z 0.
            var go = new GameObject("Main Camera", typeof(Camera));
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0f, 0f, -10f);
            go.AddComponent<AdjustCamZoomFromAspectRatio>();
            return go;
        }

        public static RectTransform Canvas()
        {
            // The event system is up before the panels that select or deselect on waking.
            new GameObject("EventSystem", typeof(EventSystem));
            // The scene canvas uses the same 1920 by 1080 reference resolution as the threat
            // canvas.
            var go = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            go.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
            return (RectTransform)go.transform;
        }

        // The screen cover, kept across scenes: its clips report back through the animation events.
        public static void Transition()
        {
            // Passing true to FindObjectOfType also counts an inactive manager, so a second build
            // never makes a second one.
            if (UnityEngine.Object.FindObjectOfType<TransitionManager>(true) != null)
            {
                return;
            }
            var manager = new GameObject("Transition Manager").AddComponent<TransitionManager>();
            // The screen is a full 1920 by 1080 UI child of the manager.
            var screen = UI("Transition Screen", manager.transform, new Vector2(1920f, 1080f)).gameObject;
            var animator = screen.AddComponent<Animator>();
            screen.AddComponent<TransitionManagerAnimationEvents>();
            // Animation events call methods on components of the Animator's own object, which here
            // is the TransitionManagerAnimationEvents component added just above.
            animator.AddAnimationEvent("visibility", 0, 0.5f, "ScreenFinishedHiding");
            animator.AddAnimationEvent("visibility", 0, 0.5f, "BubbleFinishedHiding");
            animator.AddAnimationEvent("visibility", 1, 0.5f, "BubbleFinishedShowing");
            // Timings: bubble closed 0.5, minimum standard load 0.5, minimum bubble focus 1.
            manager.Set("animator", animator).Set("bubbleClosedTime", 0.5f).Set("minStandardLoadTime", 0.5f).Set("minBubbleFocusTime", 1f);
        }

        // A pointer click on a UI object as the EventSystem sends it: the pointer enters, presses,
        // releases and clicks; an inactive or non-interactable button refuses it, the pointer
        // passes through what lies under a canvas group that doesn't block raycasts, and a
        // raycast-target graphic of a canvas sorted above the object's, over its centre, takes it
        // while it shows (the player clicks what the screen shows: not what is faded out to nothing).
        public static void Click(GameObject target)
        {
            Hold(target, 0f);
        }

        // A press held for some seconds of the loop before its release and click.
        public static void Hold(GameObject target, float seconds)
        {
            // A null target, or one under a canvas group that blocks no raycasts, gets no events
            // at all.
            if (target == null || !BlocksRaycasts(target.transform))
            {
                return;
            }
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners[0]
            // and corners[2] bound each rect.
            var corners = new Vector3[4];
            // The test point is the target's transform position, which is its pivot in world
            // space.
            var point = target.transform.position;
            var order = SortingOrder(target.transform);
            // Only graphics under the target's root are tested. A graphic must be strictly above
            // the current order to take over, and the order rises each time, so the highest wins:
            // with the target at 0, a cover at 3 and then one at 5 ends on the one at 5; a later
            // cover at 3 does not replace it, and between two at the same order the first found
            // keeps it.
            foreach (var graphic in target.transform.root.GetComponentsInChildren<Graphic>())
            {
                graphic.rectTransform.GetWorldCorners(corners);
                // A graphic under any canvas group at alpha 0 is skipped, as is one whose groups
                // block no raycasts.
                if (graphic.enabled && graphic.raycastTarget && SortingOrder(graphic.transform) > order && BlocksRaycasts(graphic.transform) && graphic.GetComponentsInParent<CanvasGroup>().All(g => g.alpha > 0f)
                    && point.x >= corners[0].x && point.x <= corners[2].x && point.y >= corners[0].y && point.y <= corners[2].y)
                {
                    order = SortingOrder(graphic.transform);
                    target = graphic.gameObject;
                }
            }
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerEnter = target };
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
            // pointerPress is whichever object took the down event, or else the nearest click
            // handler, as a real press records it.
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (seconds > 0f)
            {
                // The engine loop runs between press and release only for a positive hold; Click
                // passes 0 and releases at once.
                EngineLoop.Run(seconds);
            }
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            // Up and click both go up the target's hierarchy, so the click reaches the nearest
            // IPointerClickHandler at or above the target.
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
        }

        public static void Click(Component target)
        {
            Click(target.gameObject);
        }

        private static bool BlocksRaycasts(Transform transform)
        {
            // Walks from the object up to the root: any enabled group with blocksRaycasts off
            // stops the raycast, and a group that ignores parent groups ends the walk. For
            // example, a button under an ignoring group that sits inside a non-blocking panel
            // group still blocks.
            for (var t = transform; t != null; t = t.parent)
            {
                // Disabled groups are left out of both checks.
                var groups = t.GetComponents<CanvasGroup>().Where(g => g.enabled).ToArray();
                if (groups.Any(g => !g.blocksRaycasts))
                {
                    return false;
                }
                if (groups.Any(g => g.ignoreParentGroups))
                {
                    break;
                }
            }
            return true;
        }

        // The sorting order a UI object is drawn at: its nearest canvas that overrides the
        // sorting, else its root canvas.
        private static int SortingOrder(Transform transform)
        {
            // GetComponentsInParent lists the object's own canvas first and then its ancestors'
            // canvases, so the nearest overriding canvas wins, else the root canvas; with no
            // canvas at all the order is 0.
            var canvas = transform.GetComponentsInParent<Canvas>().FirstOrDefault(c => c.overrideSorting || c.transform.parent == null);
            return canvas == null ? 0 : canvas.sortingOrder;
        }

        public static RectTransform UI(string name, Transform parent, Vector2 size)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rect = (RectTransform)go.transform;
            // With worldPositionStays false the rect keeps its local defaults under the parent,
            // and because the anchors stay together at the default centre, sizeDelta equals the
            // given size.
            rect.SetParent(parent, false);
            rect.sizeDelta = size;
            return rect;
        }

        // A panel's expand and shrink tween setting.
        private static PanelTweenSetting PanelTween(float expandingDuration, float shrinkingDuration, DG.Tweening.Ease expandingEase = DG.Tweening.Ease.Unset, DG.Tweening.Ease shrinkingEase = DG.Tweening.Ease.Unset)
        {
            // Each call makes a new in-memory asset; both eases default to Unset.
            var tween = ScriptableObject.CreateInstance<PanelTweenSetting>();
            tween.ExpandingDuration = expandingDuration;
            tween.ExpandingEase = expandingEase;
            tween.ShrinkingDuration = shrinkingDuration;
            tween.ShrinkingEase = shrinkingEase;
            return tween;
        }

        // Language-dependent fonts and line spacing, and the settings window that grows with its sections.
        private static void Settings(RectTransform canvas)
        {
            // The window starts at zero height; ScalingSettingsWindow gets the two sections, 300
            // and 400 high, and an additional size of 120.
            var window = UI("Settings Window", canvas, new Vector2(800f, 0f));
            var sections = new[] { UI("Audio", window, new Vector2(800f, 300f)), UI("Display", window, new Vector2(800f, 400f)) };
            window.gameObject.AddComponent<ScalingSettingsWindow>()
                .Set("refRectTransforms", sections)
                .Set("additionalSize", 120f);

            var title = UI("Title", window, new Vector2(800f, 100f)).gameObject.AddComponent<TextMeshProUGUI>();
            // The title starts at line spacing 0, and AdjustLineSpacingForLanguage is given 20 for
            // the plain-font languages.
            title.lineSpacing = 0f;
            title.gameObject.AddComponent<AdjustLineSpacingForLanguage>()
                .Set("targetLanguages", PlainFontLanguages)
                .Set("targetLineSpacing", 20);

            var font = Font("Pixel Font");
            // The fallback order matters: entry 0 is read back as the pixel fallback and entry 1
            // as the plain fallback.
            font.fallbackFontAssetTable = new List<TMP_FontAsset> { Font("Pixel Fallback"), Font("Plain Fallback") };
            new GameObject("Fonts").AddComponent<FontAdjuster>()
                .Set("settings", new[]
                {
                    new FontAdjuster.FontSwapSetting { sourceFont = font, pixelFallbackFont = font.fallbackFontAssetTable[0], plainFallbackFont = font.fallbackFontAssetTable[1] }
                })
                .Set("plainFontLanguages", PlainFontLanguages);
        }

        /// <summary>
        /// One list drives both the line spacing and the font swap, so a language added here
        /// changes both.
        /// </summary>
        public static readonly string[] PlainFontLanguages = { "Japanese", "Korean", "Chinese" };

        private static TMP_FontAsset Font(string name)
        {
            // An empty TextMeshPro font asset that carries only a name.
            var font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            font.name = name;
            return font;
        }
    }
}
