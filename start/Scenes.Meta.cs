/*
 * Builds the meta progression part of the main menu, and the shared specialization assets, in
 * code. MainMenuMeta must run after MainMenu, because it reads the persistency field of the
 * MainMenuController that MainMenu wires. It then builds the info bubble, the unlocks panel and
 * the tree panel, and links the tree and the unlocks panel to each other. Node and toggle prefabs
 * come from MetaNode and MetaPathToggle when they are called without a parent. Specializations
 * returns the already loaded list when there is one, else builds the survivor and chaos paths; the
 * menu tree, the Game scene side, the progress asset and the weapon filter all draw on it.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    // Meta progression: the run specializations and their unlocks, the main menu's tree of a
    // path's nodes with a toggle for each path, the panel of all its unlocks (which plays the
    // new ones after a run), and the experience a finished run earns its specialization.
    public static partial class Scenes
    {
        static partial void MainMenuMeta(GameObject camera, RectTransform canvas)
        {
            var tween = PanelTween(0.2f, 0.2f);
            // Passing true lets GetComponentInChildren search inactive children too, so the
            // controller is found even while the menu is hidden.
            var persistency = Fields.Get(canvas.GetComponentInChildren<MainMenuController>(true), "persistency");

            // Nothing here keeps a reference to the bubble once it is built.
            MetaBubble(canvas, tween);

            var tree = UI("Meta Tree", canvas, new Vector2(1600f, 900f));
            tree.gameObject.AddComponent<CanvasGroup>();
            var meta = tree.gameObject.AddComponent<MetaTreePanel>();
            // Built before the tree's fields are set, so the tree can be given this panel and the
            // panel can point back at meta.
            var unlocks = MetaUnlocks(canvas, tween, meta);

            var confirm = MenuButton(tree, "Confirm");
            confirm.onClick.AddListener(meta.HandleConfirmButton);
            var cancel = MenuButton(tree, "Cancel");
            cancel.onClick.AddListener(meta.HandleCancelButton);
            // View Unlocks opens the unlocks panel directly, not through the tree panel.
            MenuButton(tree, "View Unlocks").onClick.AddListener(unlocks.OpenPanel);
            // This container both parents the path toggles and carries the ToggleGroup the tree is
            // given.
            var toggles = UI("Toggles", tree, new Vector2(600f, 80f));
            // The chain is evaluated left to right, so MetaScroll has filled nodes before the
            // content Set reads it. Only nextUnlockPreview is a live node under the tree; the
            // three node prefabs are built without a parent.
            meta.Set("tweenSetting", tween).Set("canvasGroup", tree.GetComponent<CanvasGroup>())
                .Set("unlocksPanel", unlocks)
                .Set("viewCanvasGroup", UI("View", tree, Vector2.one).gameObject.AddComponent<CanvasGroup>())
                .Set("scrollRect", MetaScroll(tree, out var nodes))
                .Set("content", nodes)
                .Set("chaosDescriptionObject", UI("Chaos", tree, Vector2.one).gameObject)
                .Set("nextUnlockPreview", MetaNode("Next Unlock", tree))
                .Set("standardNodePrefab", MetaNode("Standard Node", null))
                .Set("signatureNodePrefab", MetaNode("Signature Node", null))
                .Set("modifierNodePrefab", MetaNode("Modifier Node", null))
                .Set("persistency", persistency).Set("runSpecializationList", Specializations())
                .Set("toggleGroup", toggles.gameObject.AddComponent<ToggleGroup>())
                .Set("togglePrefab", MetaPathToggle()).Set("toggleContainer", toggles)
                .Set("specColorBar", UI("Color Bar", tree, Vector2.one).gameObject.AddComponent<Image>())
                .Set("confirmButton", confirm.gameObject).Set("cancelButton", cancel.gameObject)
                .Set("changePagesContainer", UI("Pages", tree, Vector2.one).gameObject);
        }

        // The bubble that tells what a node's unlock is, or that it is still locked.
        private static void MetaBubble(RectTransform canvas, PanelTweenSetting tween)
        {
            var bubble = UI("Info Bubble", canvas, new Vector2(400f, 300f));
            bubble.gameObject.AddComponent<CanvasGroup>();
            // Encyclopedia entries and skin unlocks are both project assets found by name, and
            // each text or marker is its own child of the bubble.
            bubble.gameObject.AddComponent<EncyclopediaInfoBubble>().Set("tweenSetting", tween)
                .Set("persistency", Encyclopedia())
                .Set("skinPersistency", MenuAsset<CharacterSkinUnlockPersistency>("Skin Unlocks"))
                .Set("TitleField", MetaText("Title", bubble)).Set("DescriptionField", MetaText("Description", bubble))
                .Set("bossZombieText", UI("Boss", bubble, Vector2.one).gameObject).Set("legendaryText", UI("Legendary", bubble, Vector2.one).gameObject)
                .Set("upgradeTextField", MetaText("Upgrade", bubble)).Set("flavourTextField", MetaText("Flavour", bubble))
                .Set("statBarsGroup", UI("Stat Bars", bubble, Vector2.one).gameObject)
                .Set("itemTypeObject", UI("Item Type", bubble, Vector2.one).gameObject).Set("itemTypeField", MetaText("Item Type Text", bubble))
                .Set("unlockableText", MetaText("Unlockable", bubble)).Set("skinToggleHint", UI("Skin Hint", bubble, Vector2.one).gameObject);
        }

        // All unlocks of the current path, locked until the path's level reaches them.
        private static MetaUnlocksPanel MetaUnlocks(RectTransform canvas, PanelTweenSetting tween, MetaTreePanel meta)
        {
            var root = UI("Meta Unlocks", canvas, new Vector2(1600f, 900f));
            var group = root.gameObject.AddComponent<CanvasGroup>();
            var scroll = MetaScroll(root, out var nodes);
            // Five fixed columns, so ten unlocks would fill two rows.
            var grid = nodes.gameObject.AddComponent<GridLayoutGroup>();
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 5;
            var close = MenuButton(root, "Close Unlocks");
            var panel = root.gameObject.AddComponent<MetaUnlocksPanel>()
                .Set("tweenSetting", tween).Set("canvasGroup", group).Set("metaTreePanel", meta)
                .Set("itemPrefab", MetaNode("Unlock Node", null)).Set("content", nodes)
                .Set("titleText", MetaText("Title", root))
                .Set("specColorBar", UI("Color Bar", root, Vector2.one).gameObject.AddComponent<Image>())
                .Set("scrollRect", scroll).Set("gridLayout", grid)
                .Set("standardTitle", UI("Standard Title", root, Vector2.one).gameObject)
                .Set("summaryTitle", UI("Summary Title", root, Vector2.one).gameObject);
            // The close button calls the panel's cancel handler.
            close.onClick.AddListener(panel.HandleCancelButton);
            return panel;
        }

        private static ScrollRect MetaScroll(Transform parent, out RectTransform content)
        {
            // The viewport is 1400 by 600 and the content is 2400 wide, which leaves 1000 units to
            // scroll sideways. The content is handed back through the out parameter.
            var scroll = UI("Scroll", parent, new Vector2(1400f, 600f)).gameObject.AddComponent<ScrollRect>();
            scroll.viewport = UI("Viewport", scroll.transform, new Vector2(1400f, 600f));
            scroll.content = content = UI("Nodes", scroll.viewport, new Vector2(2400f, 600f));
            return scroll;
        }

        // One node of a path: the unlock's icon on its background, its level, the lock overlay and
        // the connection to the node before it. Without a parent it is a prefab.
        private static MetaTreeNode MetaNode(string name, Transform parent)
        {
            // A null parent makes a prefab through EngineLoop.NewPrefab; otherwise a child of
            // parent is created at zero size.
            var root = parent == null ? (RectTransform)EngineLoop.NewPrefab(name, typeof(RectTransform)).transform : UI(name, parent, Vector2.zero);
            // Either way the root ends up 120 by 120, which overrides the zero size.
            root.sizeDelta = new Vector2(120f, 120f);
            UI("Button", root, new Vector2(120f, 120f)).gameObject.AddComponent<Button>().gameObject.AddComponent<MetaTreeNodeButton>();
            var item = UI("Item", root, new Vector2(100f, 100f));
            var starting = UI("Starting", root, new Vector2(120f, 30f)).gameObject.AddComponent<Image>();
            // The starting label starts hidden, and its text field is its child, so the text is
            // hidden with it.
            starting.gameObject.SetActive(false);
            // One blank sprite serves as the weapon, base item and power background alike.
            var blank = new Sprite();
            var node = root.gameObject.AddComponent<MetaTreeNode>()
                .Set("HighLightObject", UI("Highlight", root, Vector2.one).gameObject)
                .Set("levelField", MetaText("Level", root))
                .Set("lockedColor", Color.gray)
                .Set("weaponBackground", blank).Set("baseItemBackground", blank).Set("powerBackground", blank)
                .Set("unlockedConnection", UI("Unlocked Connection", root, Vector2.one).gameObject)
                .Set("lockedConnection", UI("Locked Connection", root, Vector2.one).gameObject)
                .Set("startingTextBackground", starting)
                .Set("startingField", MetaText("Starting Text", starting.transform))
                .Set("backgroundField", MetaImage("Background", root))
                .Set("unlockedBackgroundField", MetaImage("Unlocked Background", root))
                .Set("itemObject", item.gameObject)
                .Set("ItemBackgroundField", MetaImage("Item Background", item))
                .Set("ItemField", MetaImage("Item Icon", item))
                .Set("LockedOverlayField", MetaImage("Locked Overlay", item))
                .Set("newBadge", UI("New", root, Vector2.one).gameObject.AddComponent<CanvasGroup>());
            // The badge stays hidden until the node's unlocking animation fades it in.
            root.Find("New").GetComponent<CanvasGroup>().alpha = 0f;
            return node;
        }

        // A path's tab above the tree, with the path's color, lock and progress.
        private static MetaTreePathToggle MetaPathToggle()
        {
            // Always built as a prefab; MetaTreePanel receives it as togglePrefab.
            var root = (RectTransform)EngineLoop.NewPrefab("Path Toggle", typeof(RectTransform)).transform;
            var toggle = root.gameObject.AddComponent<Toggle>();
            // The progress text and fill are children of the toggle root, not of the Progress
            // object.
            var progress = UI("Progress", root, Vector2.one).gameObject.AddComponent<RunSpecializationProgressBar>()
                .Set("numberField", MetaText("Progress Text", root)).Set("imageField", MetaImage("Progress Fill", root));
            return root.gameObject.AddComponent<MetaTreePathToggle>().Set("myToggle", toggle)
                .Set("colorField", MetaImage("Color", root)).Set("lockedObject", UI("Locked", root, Vector2.one).gameObject)
                .Set("progressBar", progress);
        }

        private static TextMeshProUGUI MetaText(string name, Transform parent)
        {
            return UI(name, parent, Vector2.one).gameObject.AddComponent<TextMeshProUGUI>();
        }

        private static Image MetaImage(string name, Transform parent)
        {
            return UI(name, parent, Vector2.one).gameObject.AddComponent<Image>();
        }

        // The Game scene's side: the path a run was started on (the menu's choice is kept across
        // scenes) and the experience the finished run earns it.
        private static RunSpecializationExperienceRewarder RunExperience(SaveGameManager saves, RunRater rater)
        {
            // Index 0 is the survivor path, the same default that MainMenu selects.
            new GameObject("Run Specialization").AddComponent<RunSpecializationSelection>()
                .Set("runSpecialization", Specializations().Objects<RunSpecialization>()[0]);
            return new GameObject("Experience Rewarder").AddComponent<RunSpecializationExperienceRewarder>()
                .Set("runRater", rater).Set("saveGameManager", saves);
        }

        // Each scene's save keeps every path's level and experience.
        private static RunSpecializationPersistency SpecializationProgress()
        {
            // The asset gets the same list that Specializations returns, so every path's progress
            // is kept against that one list.
            return MenuAsset<RunSpecializationPersistency>("Specialization Progress").Set("runSpecializations", Specializations());
        }

        // A project asset: saves refer to the paths by id, so every scene finds the one that exists.
        // A path starts with its initials and unlocks one of its unlockables with each level.
        public static RunSpecializationList Specializations()
        {
            // Searches loaded RunSpecializationList objects for one named Specializations. While
            // that one stays loaded, later calls return it instead of building a second list.
            var existing = Object.FindObjectsOfType<RunSpecializationList>().FirstOrDefault(d => d.name == "Specializations");
            if (existing != null)
            {
                return existing;
            }
            // medkit and airstrike are the initials of both paths, and the same two objects are
            // shared.
            var medkit = BaseItem("medkit");
            var airstrike = Power("airstrike");
            // The shotgun's id is shotgun and its icon is a blank sprite.
            var shotgun = MenuAsset<WeaponInformation>("Shotgun").Set("id", "shotgun").Set("weaponIcon", new Sprite());
            // Survivor's unlockables are the shotgun, sandbags and the turret power, followed by
            // whatever SquadLeaderUnlocks returns. Its signatures are empty.
            var survivor = MenuAsset<RunSpecialization>("Survivor").Set("specializationId", "survivor")
                .Set("specializationColor", new Color(0.9f, 0.6f, 0.2f))
                .Set("initials", new ScriptableObject[] { medkit, airstrike })
                .Set("unlockables", new ScriptableObject[] { shotgun, BaseItem("sandbags"), MetaPower("turret") }.Concat(SquadLeaderUnlocks()).ToArray())
                .Set("signatures", new ScriptableObject[0]);
            // Chaos uses this one array of run modifier objects for both its unlockables and its
            // signatures.
            var challenges = RunModifiers().Objects<ScriptableObject>();
            var chaos = MenuAsset<ChaosRunSpecialization>("Chaos").Set("specializationId", "chaos").Set("specializationColor", Color.red)
                .Set("initials", new ScriptableObject[] { medkit, airstrike })
                .Set("unlockables", challenges).Set("signatures", challenges);
            // The order fixes the indices, survivor at 0 and chaos at 1. MainMenu and
            // RunExperience take index 0.
            var list = MenuAsset<RunSpecializationList>("Specializations").Set("objects", new ScriptableObject[] { survivor, chaos });
            // Set after the list exists, because chaos and the list refer to each other.
            chaos.Set("list", list);
            return list;
        }

        // The weapon types loot and shops may offer: none held back for a later release in this
        // build, and no weapon a path locks before that path has unlocked it.
        public static UnlockedWeaponCategoryFilter UnlockedWeaponTypes()
        {
            // The filters chain: WeaponTypes feeds the release filter, whose empty releaseLocked
            // array holds nothing back, and that filter feeds the one given the specialization
            // list.
            return ProjectAsset<UnlockedWeaponCategoryFilter>("Unlocked Weapon Types", f => f.Set("runSpecializationList", Specializations())
                .Set("input", ProjectAsset<ReleaseLockFilter>("Released Weapon Types", r => r.Set("input", WeaponTypes()).Set("releaseLocked", new ScriptableObject[0]))));
        }

        private static SpecialPowerDefinition MetaPower(string id)
        {
            // For id turret the name becomes powers/turret, and the icon is a blank sprite.
            return MenuAsset<SpecialPowerDefinition>(id).Set("id", id).Set("_name", "powers/" + id).Set("_icon", new Sprite());
        }
    }
}
