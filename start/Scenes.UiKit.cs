/*
 * Builds the base scene's item interface in code. GameUiKit creates the shared inventory and slot
 * assets, the run item provider, the upgrader and unlocker, the new-item badge, the info bubble,
 * the slots panel, the picker and the popup, and hands the same inventory, slot manager and panel
 * tween to every part that needs them. The finishing widgets wait for RunOnLoaded, because
 * UiKitWidgets looks up again, by component type and by object name, what GameUiKit and other
 * scene parts built. Wired wraps each component whose wake-up reads its fields. The helpers at the
 * end make the sounds, texts, buttons, base item assets and icon prefabs used throughout.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The base's item slots and the picker that equips an item into a slot, with its info
        // bubble, new-item badge, upgrader and slot unlocker, and the scene's modal prompt; the
        // open picker blocks the pause button.
        static partial void GameUiKit(GameObject camera, RectTransform canvas)
        {
            // One tween setting drives every panel built here, and the same instance is handed on
            // to the popup and to UiKitWidgets, so they all share one open and close animation.
            var tween = PanelTween(0.3f, 0.2f, Ease.OutBack, Ease.InBack);

            // The provider, badge, bubble, slots panel and picker all receive these same two
            // objects, so they read and change one inventory and one set of slots.
            var inventory = BaseItemInventory();
            var slots = BaseItemSlots();
            // A new run gets its path's kit (or the daily's) in its slots; a loaded run keeps its own.
            new GameObject("Initial Run Items").AddComponent<InitialRunSpecializationItemProvider>()
                .Set("powerInventory", PowerInventory())
                .Set("itemInventory", inventory)
                .Set("saveGameManager", SaveGame())
                .Set("itemSlotManager", slots)
                .Set("initialPower", Power("airstrike"));

            // Neither the upgrader nor the unlocker is referenced by anything else this method
            // builds; each stands alone with its own sound.
            new GameObject("Upgrade Button").AddComponent<EquipableItemUpgrader>().Set("upgradeSound", Sound("Upgrade"));
            new GameObject("Slot Unlocker").AddComponent<BaseSlotUnlocker>()
                .Set("baseItemSlotManager", slots)
                .Set("unlockSound", Sound("Unlock"));

            // The badge is made under the canvas with this exact name because UiKitWidgets finds
            // it again with canvas.Find, which only looks at direct children; renaming it or
            // moving it here breaks that lookup.
            var badgeIcon = UI("New Item Badge Icon", canvas, new Vector2(24f, 24f)).gameObject;
            // The badge component watches the base item inventory and toggles its own object; the
            // picker below receives this same badge.
            var badge = badgeIcon.AddComponent<NewItemBadge>().Set("inventory", inventory).Set("badge", badgeIcon);

            // UiKitWidgets later finds this bubble by its BaseItemInfoBubble component and adds a
            // Body, Content and Tail beneath it, so there must be exactly one such bubble under
            // the canvas.
            var bubble = UI("Base Item Info Bubble", canvas, new Vector2(300f, 200f));
            bubble.gameObject.AddComponent<CanvasGroup>();
            bubble.gameObject.AddComponent<BaseItemInfoBubble>()
                .Set("tweenSetting", tween)
                .Set("nameField", Text("Name", bubble))
                .Set("descriptionObject", UI("Description", bubble, Vector2.zero).gameObject.AddComponent<VariableItemDescriptionProvider>().gameObject)
                .Set("descriptionField", Text("Description Text", bubble))
                .Set("flavourTextField", Text("Flavour", bubble))
                .Set("swapButton", UI("Swap", bubble, Vector2.zero).gameObject)
                .Set("purchaseButton", UI("Purchase", bubble, Vector2.zero).gameObject)
                .Set("upgradeObject", UI("Upgrade", bubble, Vector2.zero).gameObject)
                .Set("upgradeTitleField", Text("Upgrade Title", bubble))
                .Set("upgradeDescriptionField", Text("Upgrade Description", bubble))
                .Set("costObject", UI("Cost", bubble, Vector2.zero).gameObject)
                .Set("costField", Text("Cost Text", bubble))
                .Set("upgradeButton", UI("Upgrade Button", bubble, Vector2.zero).gameObject)
                .Set("baseItemSlotManager", slots)
                .Set("unlockCostObject", UI("Unlock Cost", bubble, Vector2.zero).gameObject)
                .Set("unlockCostField", Text("Unlock Cost Text", bubble));

            // The slots panel uses the slot portrait prefab and the same inventory and slot
            // manager as the picker; UiKitWidgets later gathers its cancel button by reading the
            // cancelButton field.
            var slotsPanel = UI("Base Slots Panel", canvas, new Vector2(600f, 120f));
            slotsPanel.gameObject.AddComponent<BaseSlotsPanel>()
                .Set("tweenSetting", tween)
                .Set("itemPrefab", ItemIcon<BaseSlotPortrait>("Base Slot Portrait"))
                .Set("content", UI("Slots", slotsPanel, Vector2.zero))
                .Set("cancelButton", Button("Cancel", slotsPanel))
                .Set("baseItemInventory", inventory)
                .Set("baseItemSlotManager", slots);

            var picker = UI("Base Item Inventory Panel", canvas, new Vector2(600f, 400f));
            // The cancel button is kept in a variable because it is both stored on the panel and
            // given the close listener below; UiKitWidgets reads the same button back through the
            // cancelButton field.
            var pickerCancel = Button("Cancel", picker);
            var panel = picker.gameObject.AddComponent<BaseItemInventoryPanel>()
                .Set("tweenSetting", tween)
                .Set("openSound", Sound("Panel Open"))
                .Set("closeSound", Sound("Panel Close"))
                .Set("highlightSound", Sound("Highlight"))
                .Set("itemPrefab", ItemIcon<BaseItemRepresentation>("Base Item Representation"))
                .Set("content", UI("Items", picker, Vector2.zero))
                .Set("cancelButton", pickerCancel)
                .Set("collums", 3)
                .Set("maxRows", 2)
                .Set("navigationButtons", UI("Page Buttons", picker, Vector2.zero).gameObject)
                .Set("pageNumberDisplay", Text("Page Number", picker))
                .Set("inventory", inventory)
                .Set("baseItemSlotManager", slots)
                .Set("ribbonObject", UI("Ribbon", picker, Vector2.zero).gameObject)
                .Set("newItemBadge", badge);
            // Cancel closes through the panel's own ClosePanel, so any closing logic in the panel
            // still runs.
            pickerCancel.onClick.AddListener(() => panel.ClosePanel());
            // The pause blocker sits on the picker's object, so it follows that panel and not the
            // slots panel.
            picker.gameObject.AddComponent<DisablePauseButtonWhilePanelOpen>();

            ScenePopup(canvas, tween);

            // UiKitWidgets is deferred until the scene has loaded because it searches for objects
            // other scene parts create: the start button, Controls, Game Time, the campfire, the
            // tombstone spawner, the bus and the workshop tabs. The picker panel is passed in
            // directly.
            RunOnLoaded(() => UiKitWidgets(canvas, tween, panel));
        }

        // The shared widgets on the panels and buttons that use them, set once every part of the
        // scene stands: the buttons' sounds, outlines, swaps and pulses, the picker's held page
        // buttons, the info bubble kept on screen with its tail, the tooltips, and the base's
        // animated props.
        private static void UiKitWidgets(RectTransform canvas, PanelTweenSetting tween, BaseItemInventoryPanel panel)
        {
            // A single click sound asset serves both page buttons.
            var click = Sound("Click");
            // Collects the cancel button of every slots panel under the canvas, inactive ones
            // included, plus the picker's. OfType<Button> drops any field value that is null or
            // not a Button, so a panel without a cancel button is skipped.
            foreach (var cancel in canvas.GetComponentsInChildren<BaseSlotsPanel>(true).Select(p => Fields.Get(p, "cancelButton")).Append(Fields.Get(panel, "cancelButton")).OfType<Button>())
            {
                // Image and Outline are added before OutlineButton, so both already exist on the
                // object when that component is added.
                cancel.gameObject.AddComponent<Image>();
                cancel.gameObject.AddComponent<Outline>();
                cancel.gameObject.AddComponent<OutlineButton>();
            }

            // This is the Page Buttons object GameUiKit stored in navigationButtons; the cast
            // expects a GameObject there.
            var pages = ((GameObject)Fields.Get(panel, "navigationButtons")).transform;
            var next = Button("Next Page", pages);
            next.onClick.AddListener(panel.NextPage);
            // Both page buttons get the same hold settings, a start interval of 0.5 and a minimum
            // interval of 0.1, plus the shared click sound.
            next.gameObject.AddComponent<HoldableButton>().Set("startInterval", 0.5f).Set("minInterval", 0.1f);
            next.gameObject.AddComponent<ButtonPressSound>().Set("sound", click);
            var previous = Button("Previous Page", pages);
            previous.onClick.AddListener(panel.PreviousPage);
            previous.gameObject.AddComponent<HoldableButton>().Set("startInterval", 0.5f).Set("minInterval", 0.1f);
            previous.gameObject.AddComponent<ButtonPressSound>().Set("sound", click);

            var ribbon = ((GameObject)Fields.Get(panel, "ribbonObject")).AddComponent<Image>();
            // The ribbon's new Image is both the cycled target and the object that carries the
            // cycler; it is given two sprites and speed 4.
            ribbon.gameObject.AddComponent<CycleUIImage>().Set("sprites", new[] { RunBlankSprite(), RunBlankSprite() }).Set("image", ribbon).Set("speed", 4f);

            var start = canvas.GetComponentInChildren<StartButton>(true);
            // Without a StartButton under the canvas, nothing is added. Otherwise, the first
            // Button beneath it, inactive included, gets the highlight pulse.
            if (start != null)
            {
                var startButton = start.GetComponentInChildren<Button>(true).gameObject;
                Wired(startButton, () => startButton.AddComponent<HighlightButtonAnimation>().Set("scaleFactor", 1.1f).Set("duration", 1f).Set("endColor", Color.yellow));
            }
            var controls = canvas.Find("Controls");
            // Controls is looked up as a direct child of the canvas; its 110 by 50 highlight child
            // is the object the swap animation toggles.
            if (controls != null)
            {
                var highlight = UI("Controls Highlight", controls, new Vector2(110f, 50f)).gameObject;
                Wired(controls.gameObject, () => controls.gameObject.AddComponent<ImageSwapButtonAnimation>().Set("obj", highlight));
            }
            // The workshop tabs are found by name across the scene, inactive ones included. These
            // names must match the Toggles the weapons setup creates, which are 100 wide, the same
            // as normalWidth here.
            foreach (var tab in Object.FindObjectsOfType<Toggle>(true).Where(t => t.name == "Weapons Tab" || t.name == "Rooms Tab"))
            {
                tab.gameObject.AddComponent<Image>();
                // The resize target and the expanded width are both 140, so a tab grows from 100
                // to 140 across while its height stays 40.
                tab.gameObject.AddComponent<ResizeRectForSwitch>().Set("targetSize", new Vector2(140f, 40f));
                tab.gameObject.AddComponent<AnimatedToggle>().Set("tweenSetting", tween).Set("normalWidth", 100f).Set("expandedWidth", 140f)
                    .Set("normalSprite", RunBlankSprite()).Set("expandedSprite", RunBlankSprite());
            }

            // The item bubble follows its item; its body is kept on screen, and the tail turns to
            // the side the body was pushed to.
            var bubble = canvas.GetComponentInChildren<BaseItemInfoBubble>(true).transform;
            // Body matches the bubble's 300 by 200 size. It is the part kept on screen, while the
            // bubble itself stays the anchor that follows the item.
            var body = UI("Body", bubble, new Vector2(300f, 200f));
            // The clamp measures against the bubble's own rect, with a padding of 10 on both axes.
            body.gameObject.AddComponent<KeepInScreenView>().Set("target", (RectTransform)bubble).Set("padding", 10f).Set("useXClamp", true).Set("useYClamp", true);
            var content = UI("Content", body, new Vector2(300f, 200f));
            // Each tail position lies 10 past the body's edge. For the 300 by 200 body, half the
            // height is 100, giving 110 above or below; half the width is 150, giving 160 left or
            // right.
            bubble.gameObject.AddComponent<DynamicBubble>()
                .Set("LowerTailPosition", new Vector2(0f, -110f)).Set("UpperTailPosition", new Vector2(0f, 110f))
                .Set("LeftTailPosition", new Vector2(-160f, 0f)).Set("RightTailPosition", new Vector2(160f, 0f))
                .Set("tweenDuration", 0.15f)
                .Set("rectTran", body).Set("target", content).Set("tailTransform", UI("Tail", body, new Vector2(20f, 20f)))
                .Set("mainTransform", body);

            // This relies on GameUiKit having created the badge under the canvas first; if the
            // lookup returns null, the badge.parent access below throws.
            var badge = canvas.Find("New Item Badge Icon");
            // Bob takes the badge's old local position, and SetParent with worldPositionStays true
            // keeps the badge where it was on screen while it moves under Bob.
            var bob = UI("Badge Bob", badge.parent, Vector2.zero);
            bob.localPosition = badge.localPosition;
            badge.SetParent(bob, true);
            // High sits 6 units above Bob's origin and Low at the origin itself, so the looping
            // tween moves the badge between its original spot and 6 units higher.
            var high = UI("Bob High", bob, Vector2.zero);
            high.localPosition = new Vector3(0f, 6f, 0f);
            var low = UI("Bob Low", bob, Vector2.zero);
            Wired(badge.gameObject, () => badge.gameObject.AddComponent<LoopingPositionTween>()
                .Set("startPosition", low).Set("endPosition", high)
                .Set("tweendelay", 0.2f).Set("tweenDuration", 0.4f));

            var tooltip = UI("Mouse Tooltip", canvas, new Vector2(240f, 60f));
            tooltip.gameObject.AddComponent<CanvasGroup>();
            // The tooltip and the description bubble each get a CanvasGroup before their bubble
            // component, and both use the shared tween.
            tooltip.gameObject.AddComponent<MouseTooltipBubble>().Set("tweenSetting", tween).Set("ignoreTimeScale", true).Set("textField", Text("Text", tooltip));

            var description = UI("Description Bubble", canvas, new Vector2(300f, 120f));
            description.gameObject.AddComponent<CanvasGroup>();
            description.gameObject.AddComponent<StandardDescriptionInfoBubble>().Set("tweenSetting", tween).Set("ignoreTimeScale", true)
                .Set("headerField", Text("Heading", description)).Set("descriptionField", Text("Description", description));
            var time = canvas.Find("Game Time");
            // The day info button is only built when the canvas has a direct child named Game
            // Time; its heading and description are text keys, and the button uses itself as its
            // pivot.
            if (time != null)
            {
                var info = UI("Day Info", time, new Vector2(40f, 40f));
                Button("Button", info);
                Wired(info.gameObject, () => info.gameObject.AddComponent<StandardDescriptionButton>().Set("heading", "interface/day_info").Set("description", "interface/day_info_description").Set("pivot", info));
            }

            // The campfire's flames play their frames.
            var campfire = GameObject.Find("Campfire");
            // GameObject.Find only finds active objects, so an inactive campfire gets no flames.
            if (campfire != null)
            {
                var flames = new GameObject("Flames").AddComponent<SpriteRenderer>();
                // Passing false keeps the new renderer's local position at zero, so the flames sit
                // at the campfire's origin.
                flames.transform.SetParent(campfire.transform, false);
                // The animation asset is created at runtime rather than loaded; it has three
                // frames, frame rate 8, looping, and a random starting frame.
                var burning = ScriptableObject.CreateInstance<Tweenimation>().Set("frames", new[] { RunBlankSprite(), RunBlankSprite(), RunBlankSprite() }).Set("frameRate", 8f).Set("loop", true).Set("randomStartFrame", true);
                Wired(flames.gameObject, () => flames.gameObject.AddComponent<Tweenimator>().Set("targetRenderer", flames).Set("startingAnimation", burning));
            }

            // A tombstone takes one of its stones.
            var tombstones = Object.FindObjectOfType<TombstoneSpawner>();
            // Without the includeInactive flag, only an active spawner is found.
            if (tombstones != null)
            {
                // The component is added to the prefab object the spawner holds, not to any
                // tombstone already in the scene. GetComponent returns null there if the prefab
                // has no SpriteRenderer.
                var tombstone = (GameObject)Fields.Get(tombstones, "tombstonePrefab");
                tombstone.AddComponent<SpriteChanger>().Set("spriteRenderes", new[] { tombstone.GetComponent<SpriteRenderer>() }).Set("possibleSprites", new[] { RunBlankSprite(), RunBlankSprite() });
            }

            // The victory bubble's bus drives, its animator starting a little late so its props
            // don't move in step; its parallax layers take their picture each time they show.
            var bus = Object.FindObjectOfType<LoadingBubbleBus>(true);
            // Only the first Animator under the bus, inactive ones included, is changed.
            if (bus != null)
            {
                var driving = bus.GetComponentInChildren<Animator>(true);
                // The animator is switched off here so that EnableAnimatorAfterDelay, with a
                // maximum delay of 0.5, is what turns it on again.
                driving.enabled = false;
                driving.gameObject.AddComponent<EnableAnimatorAfterDelay>().Set("maxDelay", 0.5f);
                driving.gameObject.AddComponent<ForceAnimatorParameter>().Set("parameter", "driving").Set("state", true);
                // The prefix includes the trailing space, so only renderers named like "Parallax "
                // followed by more text match.
                foreach (var layer in bus.GetComponentsInChildren<SpriteRenderer>(true).Where(r => r.name.StartsWith("Parallax ")))
                {
                    Wired(layer.gameObject, () => layer.gameObject.AddComponent<SpriteSwitcher>().Set("targetRenderer", layer).Set("spriteToUse", RunBlankSprite()));
                }
            }
        }

        // A scene's modal prompt: its title, text, cost and its confirm and cancel buttons.
        private static void ScenePopup(RectTransform canvas, PanelTweenSetting tween)
        {
            // The popup's root covers a full 1920 by 1080 screen and holds a 500 by 300 window.
            var popup = UI("Popup", canvas, new Vector2(1920f, 1080f));
            var popupWindow = UI("Window", popup, new Vector2(500f, 300f));
            // With ignoreParentGroups set, the popup's CanvasGroup ignores the alpha and
            // interactable settings of any CanvasGroup above it.
            popup.gameObject.AddComponent<CanvasGroup>().ignoreParentGroups = true;
            // The canvasGroup field gets the group just added on this object. The background gets
            // a separate group of its own, so the two can fade independently.
            popup.gameObject.AddComponent<Popup>()
                .Set("tweenSetting", tween)
                .Set("ignoreTimeScale", true)
                .Set("canvasGroup", popup.GetComponent<CanvasGroup>())
                .Set("background", UI("Background", popup, Vector2.zero).gameObject.AddComponent<CanvasGroup>())
                .Set("panel", popupWindow)
                .Set("titleField", Text("Title", popupWindow))
                .Set("descriptionField", Text("Description", popupWindow))
                .Set("confirmButton", Button("Confirm", popupWindow))
                .Set("confirmField", Text("Confirm Text", popupWindow))
                .Set("cancelButton", Button("Cancel", popupWindow))
                .Set("cancelField", Text("Cancel Text", popupWindow))
                .Set("costObject", UI("Cost", popupWindow, Vector2.zero).gameObject)
                .Set("costField", Text("Cost Text", popupWindow));
        }

        // A component whose Awake or OnEnable reads its fields gets them before it wakes, as a
        // scene file's would: its object sleeps while it is added and set.
        private static void Wired(GameObject go, System.Action add)
        {
            // Restoring activeSelf rather than forcing true keeps an object that started inactive
            // inactive; its new component then wakes only when that object is shown later. If add
            // throws, the object is left inactive.
            var active = go.activeSelf;
            go.SetActive(false);
            add();
            go.SetActive(active);
        }

        // A base item asset, named and saved by its id.
        public static BaseItemDefinition BaseItem(string id)
        {
            // The id doubles as the GUID and forms the text keys. For example, "weapon_duplicator"
            // gives the name key "base_items/weapon_duplicator" and the description key
            // "base_items/weapon_duplicator_description". Every base item shares the one "Common
            // Base Item" rarity asset.
            return ProjectAsset<BaseItemDefinition>(id, item => item
                .Set("id", id)
                .Set("guid", id)
                .Set("name", "base_items/" + id)
                .Set("description", "base_items/" + id + "_description")
                .Set("rarity", ProjectAsset<Rarity>("Common Base Item", r => r.Set("rarityName", "common").Set("relativeChance", 1f).Set("basePrice", 30f).Set("foodPrice", 5f)))
                .Set("icon", new Sprite()));
        }

        // The run's base items and the base's item slots, kept by the run's save.
        private static Inventory BaseItemInventory()
        {
            return ProjectAsset<Inventory>("Base Item Inventory");
        }

        private static BaseItemSlotManager BaseItemSlots()
        {
            // The slot manager asset is given 4 slots.
            return ProjectAsset<BaseItemSlotManager>("Base Item Slots", slots => slots.Set("numSlots", 4).Clear());
        }

        private static VariableSound Sound(string name)
        {
            // Each call creates a new instance, so two calls with the same name return two
            // separate sound assets; the name is copied onto the asset afterwards.
            var sound = ScriptableObject.CreateInstance<VariableSound>()
                .Set("sourceClips", new[] { AudioClip.Create(name, 0.5f) })
                .Set("playIn3D", false);
            sound.name = name;
            return sound;
        }

        private static TextMeshProUGUI Text(string name, Transform parent)
        {
            // Texts are made with zero size under their parent.
            return UI(name, parent, Vector2.zero).gameObject.AddComponent<TextMeshProUGUI>();
        }

        private static Button Button(string name, Transform parent)
        {
            // Every helper button is 100 by 40 and gets its Button on the object UI creates.
            return UI(name, parent, new Vector2(100f, 40f)).gameObject.AddComponent<Button>();
        }

        // An icon prefab of a base item: the button it is chosen with, its image and state markers.
        private static T ItemIcon<T>(string name) where T : AbstractSelectableBaseItem
        {
            // The prefab root is 100 by 100. It holds a 100 by 40 Button, an 80 by 80 image, and
            // zero-size state marker objects.
            var root = (RectTransform)EngineLoop.NewPrefab(name, typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(100f, 100f);
            Button("Button", root);
            var icon = root.gameObject.AddComponent<T>()
                .Set("imageField", UI("Image", root, new Vector2(80f, 80f)).gameObject.AddComponent<Image>())
                .Set("EquippedObject", UI("Equipped", root, Vector2.zero).gameObject)
                .Set("EmptyObject", UI("Empty", root, Vector2.zero).gameObject)
                .Set("LockedObject", UI("Locked", root, Vector2.zero).gameObject)
                .Set("HighLightObject", UI("Highlight", root, Vector2.zero).gameObject)
                .Set("upgradeObject", UI("Upgraded", root, Vector2.zero).gameObject)
                .Set("emptySprite", new Sprite());
            // Only the picker's icons have a new-item marker; the slot portraits skip it.
            if (icon is BaseItemRepresentation)
            {
                icon.Set("newIcon", UI("New", root, Vector2.zero).gameObject);
            }
            return icon;
        }
    }
}
