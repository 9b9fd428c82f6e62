using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    public static partial class Scenes
    {
        // The base's rooms and item effects: the room slots with their build buttons, the room
        // cards the next room is chosen from, the rooms in the base, each switched on while it is
        // built, and the base items' effects on the survivors with the upgrades' cost modifier.
        static partial void GameBase(GameObject camera, RectTransform canvas)
        {
            var save = RoomSave();
            var slots = (RoomSlotManager)Fields.Get(save, "roomSlotManager");
            var rooms = (RoomList)Fields.Get(save, "itemTypeList");
            var manager = new GameObject("Room Manager").AddComponent<RoomManager>()
                .Set("slotManager", slots)
                .Set("inventory", Fields.Get(save, "equipableInventory"))
                .Set("roomLookup", rooms)
                .Set("tieredCosts", new RoomManager.TieredCostGroup[0]);
            RunOnLoaded(() =>
            {
                manager.Set("rocketManager", Fields.Get(Fields.Get(RAGameManager.FindInstance(), "runPersistency"), "rocketManager"));
                BaseItemEffects();
            });

            BaseRoom(rooms, "scrap_yard", new Vector3(-6f, 26f, 0f), room => room.AddComponent<ScrapIncomeAfterDay>()
                .Set("amount", 5)
                .Set("feedbackPivot", room.transform));
            BaseRoom(rooms, "salvage_depot", new Vector3(6f, 26f, 0f), room => room.AddComponent<ScrapIncomeAfterDay>()
                .Set("amount", 10)
                .Set("feedbackPivot", room.transform));
            BaseRoom(rooms, "watchtower", new Vector3(-6f, 22f, 0f), room =>
            {
                room.AddComponent<ThreatReductionAfterDay>()
                    .Set("roomPersistency", save)
                    .Set("threatAmount", -5)
                    .Set("daysNeededToPass", 2);
                var counter = UI("Day Counter", room.transform, new Vector2(1f, 1f));
                counter.gameObject.AddComponent<RoomDayCounter>()
                    .Set("textField", Text("Days Left", counter))
                    .Set("fill", UI("Fill", counter, Vector2.one).gameObject.AddComponent<Image>());
            });

            var view = canvas.GetComponentInChildren<WorkshopPanel>(true).transform.Find("Rooms Page");
            for (int i = 0; i < slots.NumSlots; i++)
            {
                BaseRoomSlot(view, slots, i);
            }
            BaseRoomCards(canvas);
        }

        // The rooms' save with the room list, slots and inventory it restores: project assets,
        // since the save names the rooms.
        public static RoomPersistency RoomSave()
        {
            var existing = Object.FindObjectsOfType<RoomPersistency>().FirstOrDefault();
            if (existing != null)
            {
                return existing;
            }
            var slots = ScriptableObject.CreateInstance<RoomSlotManager>().Set("numSlots", 2);
            slots.Clear();
            var rooms = RunDatabase<RoomList>(
                Room("scrap_yard", 0, new GameBalance.GameEconomyAmount { Tools = 1 }),
                Room("watchtower", 0, new GameBalance.GameEconomyAmount { Tools = 1, Parts = 20 }),
                Room("salvage_depot", 1, new GameBalance.GameEconomyAmount { Tools = 2, Parts = 40 }),
                Room("rocket_workshop", 1, new GameBalance.GameEconomyAmount { Tools = 3, Parts = 60 }));
            var save = ScriptableObject.CreateInstance<RoomPersistency>()
                .Set("equipableInventory", ScriptableObject.CreateInstance<Inventory>())
                .Set("itemTypeList", rooms)
                .Set("roomSlotManager", slots);
            save.name = "Room Persistency";
            return save;
        }

        private static RoomDefinition Room(string id, int tier, GameBalance.GameEconomyAmount cost)
        {
            var room = ScriptableObject.CreateInstance<RoomDefinition>()
                .Set("id", id)
                .Set("_name", "rooms/" + id)
                .Set("description", "rooms/" + id + "_description")
                .Set("_icon", RunBlankSprite())
                .Set("tier", tier)
                .Set("cost", ScriptableObject.CreateInstance<CostDefinition>().Set("cost", cost));
            room.name = id;
            return room;
        }

        // A room in the base: its effect object is switched on while the room is built.
        private static void BaseRoom(RoomList rooms, string id, Vector3 position, Action<GameObject> effect)
        {
            var definition = rooms.Objects<RoomDefinition>().First(r => r.Id == id);
            var holder = new GameObject("Room Site " + id);
            holder.transform.position = position;
            var room = new GameObject("Room " + id, typeof(SpriteRenderer));
            room.SetActive(false);
            room.transform.SetParent(holder.transform, false);
            effect(room);
            var built = new UnityEvent();
            built.AddListener(() => room.SetActive(true));
            var removed = new UnityEvent();
            removed.AddListener(() => room.SetActive(false));
            holder.AddComponent<GenericEquipEffect>()
                .Set("equipableHolder", definition)
                .Set("actionWhenEquipped", built)
                .Set("actionWhenUnequipped", removed);
        }

        // A room slot's card in the workshop: locked, empty with its build button, or the room built.
        private static void BaseRoomSlot(Transform parent, RoomSlotManager slots, int index)
        {
            var slot = UI("Room Slot " + index, parent, new Vector2(200f, 200f));
            var build = Button("Build", slot);
            var purchase = build.gameObject.AddComponent<PurchaseRoomButton>().Set("slotManager", slots);
            build.onClick.AddListener(purchase.TryToPurchase);
            slot.gameObject.AddComponent<RoomGuiRepresentation>()
                .Set("slotManager", slots)
                .Set("index", index)
                .Set("nameField", Text("Name", slot))
                .Set("descriptionField", Text("Description", slot))
                .Set("imageField", UI("Image", slot, new Vector2(100f, 100f)).gameObject.AddComponent<Image>())
                .Set("iconCanvasGroup", UI("Icon", slot, Vector2.zero).gameObject.AddComponent<CanvasGroup>())
                .Set("backgroundCanvasGroup", UI("Background", slot, Vector2.zero).gameObject.AddComponent<CanvasGroup>())
                .Set("lockIcon", UI("Lock", slot, Vector2.zero).gameObject)
                .Set("buildButton", build.gameObject)
                .Set("hammerAnimator", UI("Hammer", slot, Vector2.zero).gameObject.AddComponent<Animator>());
        }

        // The cards of the rooms of the next tier; the chosen one is paid for and built.
        private static void BaseRoomCards(RectTransform canvas)
        {
            var tween = PanelTween(0.3f, 0.2f);
            var panel = UI("Workshop Room Cards", canvas, new Vector2(1200f, 600f));
            var content = UI("Cards", panel, new Vector2(1200f, 500f));
            var cancel = Button("Cancel", panel);
            var cards = panel.gameObject.AddComponent<WorkshopRoomCardsPanel>()
                .Set("tweenSetting", tween)
                .Set("ignoreTimeScale", true)
                .Set("canvasGroup", panel.gameObject.AddComponent<CanvasGroup>())
                .Set("itemPrefab", BaseRoomCard())
                .Set("content", content)
                .Set("cancelButton", cancel)
                .Set("pointer", UI("Pointer", panel, new Vector2(40f, 40f)).gameObject.AddComponent<MissionPointer>())
                .Set("layout", content.gameObject.AddComponent<HorizontalLayoutGroup>())
                .Set("initialCardDelay", 0.2f)
                .Set("delayPerCard", 0.1f);
            cancel.onClick.AddListener(cards.HandleCancelButton);
            panel.gameObject.AddComponent<ShowCurrencyPanelWhenPanelOpen>();
        }

        private static RoomCard BaseRoomCard()
        {
            var root = (RectTransform)EngineLoop.NewPrefab("Room Card", typeof(RectTransform), typeof(CanvasGroup)).transform;
            Button("Button", root);
            var card = UI("Card", root, new Vector2(300f, 450f));
            return root.gameObject.AddComponent<RoomCard>()
                .Set("tweenTransform", card)
                .Set("tweenStartPosition", UI("Card Start", root, Vector2.zero))
                .Set("maxOffsetReference", UI("Card Offset", root, Vector2.zero))
                .Set("canvasGroup", root.GetComponent<CanvasGroup>())
                .Set("cardPositionDuration", 0.3f)
                .Set("cardAlphaDuration", 0.3f)
                .Set("missionTitleField", Text("Title", card))
                .Set("missionImageField", UI("Image", card, Vector2.zero).gameObject.AddComponent<Image>())
                .Set("descriptionField", Text("Description", card))
                .Set("coloredBackground", UI("Background", card, Vector2.zero).gameObject.AddComponent<Image>())
                .Set("shadowBackground", UI("Shadow", card, Vector2.zero).gameObject.AddComponent<Image>())
                .Set("toolsObject", UI("Tools", card, Vector2.zero).gameObject)
                .Set("scrapObject", UI("Scrap", card, Vector2.zero).gameObject)
                .Set("foodObject", UI("Food", card, Vector2.zero).gameObject)
                .Set("toolsText", Text("Tools Cost", card))
                .Set("scrapText", Text("Scrap Cost", card))
                .Set("foodText", Text("Food Cost", card));
        }

        // The sandbags, with their upgrade: while in a slot each lowers the damage every survivor
        // takes, through an effect on the survivor prefab, which the run builds.
        private static void BaseItemEffects()
        {
            new GameObject("Upgrade Cost Modifier").AddComponent<UpgradeCostModifierProvider>();
            var sandbags = BaseItem("sandbags");
            var upgrade = BaseItem("sandbags_upgrade");
            sandbags.Set("upgrade", upgrade);

            var survivor = (GameObject)Fields.Get(Object.FindObjectOfType<SurvivorManager>(), "characterPrefab");
            var buffs = survivor.GetComponent<EntityBuffs>() ?? survivor.AddComponent<EntityBuffs>();
            foreach (var item in new[] { sandbags, upgrade })
            {
                var effect = new GameObject(item.Id + " Effect");
                effect.transform.SetParent(survivor.transform, false);
                effect.AddComponent<BuffEquipEffect>()
                    .Set("equipableHolder", item)
                    .Set("buffHolder", buffs)
                    .Set("buffType", BuffType.DamageResistance)
                    .Set("value", 0.25f);
            }
        }
    }
}
