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
            var tween = PanelTween(0.3f, 0.2f, Ease.OutBack, Ease.InBack);

            var inventory = BaseItemInventory();
            var slots = BaseItemSlots();
            // A new run gets its path's kit (or the daily's) in its slots; a loaded run keeps its own.
            new GameObject("Initial Run Items").AddComponent<InitialRunSpecializationItemProvider>()
                .Set("powerInventory", PowerInventory())
                .Set("itemInventory", inventory)
                .Set("saveGameManager", SaveGame())
                .Set("itemSlotManager", slots)
                .Set("initialPower", Power("airstrike"));

            new GameObject("Upgrade Button").AddComponent<EquipableItemUpgrader>().Set("upgradeSound", Sound("Upgrade"));
            new GameObject("Slot Unlocker").AddComponent<BaseSlotUnlocker>()
                .Set("baseItemSlotManager", slots)
                .Set("unlockSound", Sound("Unlock"));

            var badgeIcon = UI("New Item Badge Icon", canvas, new Vector2(24f, 24f)).gameObject;
            var badge = badgeIcon.AddComponent<NewItemBadge>().Set("inventory", inventory).Set("badge", badgeIcon);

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

            var slotsPanel = UI("Base Slots Panel", canvas, new Vector2(600f, 120f));
            slotsPanel.gameObject.AddComponent<BaseSlotsPanel>()
                .Set("tweenSetting", tween)
                .Set("itemPrefab", ItemIcon<BaseSlotPortrait>("Base Slot Portrait"))
                .Set("content", UI("Slots", slotsPanel, Vector2.zero))
                .Set("cancelButton", Button("Cancel", slotsPanel))
                .Set("baseItemInventory", inventory)
                .Set("baseItemSlotManager", slots);

            var picker = UI("Base Item Inventory Panel", canvas, new Vector2(600f, 400f));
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
            pickerCancel.onClick.AddListener(() => panel.ClosePanel());
            picker.gameObject.AddComponent<DisablePauseButtonWhilePanelOpen>();

            var popup = UI("Popup", canvas, new Vector2(1920f, 1080f));
            var popupWindow = UI("Window", popup, new Vector2(500f, 300f));
            popup.gameObject.AddComponent<CanvasGroup>().ignoreParentGroups = true;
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

        // A base item asset, named and saved by its id.
        public static BaseItemDefinition BaseItem(string id)
        {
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
            return ProjectAsset<BaseItemSlotManager>("Base Item Slots", slots => slots.Set("numSlots", 4).Clear());
        }

        private static VariableSound Sound(string name)
        {
            var sound = ScriptableObject.CreateInstance<VariableSound>()
                .Set("sourceClips", new[] { AudioClip.Create(name, 0.5f) })
                .Set("playIn3D", false);
            sound.name = name;
            return sound;
        }

        private static TextMeshProUGUI Text(string name, Transform parent)
        {
            return UI(name, parent, Vector2.zero).gameObject.AddComponent<TextMeshProUGUI>();
        }

        private static Button Button(string name, Transform parent)
        {
            return UI(name, parent, new Vector2(100f, 40f)).gameObject.AddComponent<Button>();
        }

        // An icon prefab of a base item: the button it is chosen with, its image and state markers.
        private static T ItemIcon<T>(string name) where T : AbstractSelectableBaseItem
        {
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
            if (icon is BaseItemRepresentation)
            {
                icon.Set("newIcon", UI("New", root, Vector2.zero).gameObject);
            }
            return icon;
        }
    }
}
