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
            BaseItemLogic();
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

            BaseRoom(rooms, "armory", new Vector3(6f, 22f, 0f), room =>
            {
                var weapon = new GameObject("Repaired Weapon", typeof(SpriteRenderer));
                weapon.transform.SetParent(room.transform, false);
                new GameObject("Rarity", typeof(SpriteRenderer)).transform.SetParent(weapon.transform, false);
                room.AddComponent<RepairRarestWeaponEveryDay>()
                    .Set("weaponInventory", WeaponInventory())
                    .Set("validRaritiesForMods", new Rarity[0])
                    .Set("weaponFeedback", weapon)
                    .Set("hammerAnimator", room.AddComponent<Animator>())
                    .Set("checkboxFeedback", RoomCheckmark(room.transform));
            });
            BaseRoom(rooms, "training_ground", new Vector3(-10f, 24f, 0f), room => room.AddComponent<LevelUpAllOnObjectiveComplete>()
                .Set("objective", CompletedObjectives())
                .Set("checkmark", RoomCheckmark(room.transform)));
            BaseRoom(rooms, "car_workshop", new Vector3(10f, 24f, 0f), room => room.AddComponent<RewardForLootingCars>()
                .Set("countNeeded", 2)
                .Set("economyAmount", new GameBalance.GameEconomyAmount { Parts = 15 }));
            new GameObject("Room Slots Achievement").AddComponent<FillAllRoomSlotsAchievement>()
                .Set("persistency", Encyclopedia()).Set("data", Achievements().Objects<AchievementData>().First(a => a.name == "fill_room_slots")).Set("slotManager", slots);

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
                Room("rocket_workshop", 1, new GameBalance.GameEconomyAmount { Tools = 3, Parts = 60 }),
                Room("armory", 0, new GameBalance.GameEconomyAmount { Tools = 1, Parts = 30 }),
                Room("car_workshop", 0, new GameBalance.GameEconomyAmount { Tools = 1, Parts = 20 }),
                Room("training_ground", 1, new GameBalance.GameEconomyAmount { Tools = 2, Parts = 50 }));
            var save = ScriptableObject.CreateInstance<RoomPersistency>()
                .Set("equipableInventory", ScriptableObject.CreateInstance<Inventory>())
                .Set("itemTypeList", rooms)
                .Set("roomSlotManager", slots);
            save.name = "Room Persistency";
            return save;
        }

        // The check mark that rises over a room when its effect acts.
        private static RoomFeedbackIcon RoomCheckmark(Transform room)
        {
            var mark = new GameObject("Check Mark", typeof(SpriteRenderer));
            mark.transform.SetParent(room, false);
            mark.transform.localPosition = new Vector3(0f, 1.5f, 0f);
            return mark.AddComponent<RoomFeedbackIcon>().Set("height", 0.5f);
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
            // The base's graph is scanned again once a room stands or goes.
            RunOnLoaded(() =>
            {
                var rescanner = Object.FindObjectOfType<AStarBaseRescanner>();
                built.AddListener(rescanner.ScheduleRefresh);
                removed.AddListener(rescanner.ScheduleRefresh);
            });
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

        // The game's item list: each item with its upgrade (the medkit, whose heal has no upgrade
        // to switch, has none); the daily draws from it, the shop sells from it, the save looks
        // items up in it.
        public static BaseItemList BaseItems()
        {
            return ProjectAsset<BaseItemList>("Base Items", l => l.Set("objects", new[]
            {
                "medkit", "sandbags", "burger", "calculator", "copycat", "domino", "recycler", "funnel", "scissors", "lucky_coin"
            }.Select(id => (ScriptableObject)BaseItem(id).Set("upgrade", id == "medkit" ? null : BaseItem(id + "_upgrade"))).Concat(LevelingItems()).ToArray()));
        }

        // The items the copycat may copy whole: those with an upgrade, which Copycat+ equips too.
        private static BaseItemList CopyableBaseItems()
        {
            return ProjectAsset<BaseItemList>("Copyable Base Items", l => l.Set("objects", BaseItems().Objects<BaseItemDefinition>().Where(i => i.Upgrade != null).ToArray<ScriptableObject>()));
        }

        // The base items' effects: the sandbags lower the damage every survivor takes and the burger
        // raises their health after a won wave (effects on the survivor prefab, which the run
        // builds); the other items' logic stands in the base, each switched by its item and upgrade.
        private static void BaseItemEffects()
        {
            new GameObject("Upgrade Cost Modifier").AddComponent<UpgradeCostModifierProvider>();
            var survivor = (GameObject)Fields.Get(Object.FindObjectOfType<SurvivorManager>(), "characterPrefab");
            var buffs = survivor.GetComponent<EntityBuffs>() ?? survivor.AddComponent<EntityBuffs>();
            foreach (var item in new[] { BaseItem("sandbags"), BaseItem("sandbags_upgrade") })
            {
                var effect = new GameObject(item.Id + " Effect");
                effect.transform.SetParent(survivor.transform, false);
                effect.AddComponent<BuffEquipEffect>()
                    .Set("equipableHolder", item)
                    .Set("buffHolder", buffs)
                    .Set("buffType", BuffType.DamageResistance)
                    .Set("value", 0.25f);
            }
            var health = survivor.AddComponent<IncreaseMaxHealthOnWaveWon>();
            var burger = new GameObject("burger Effect");
            burger.transform.SetParent(survivor.transform, false);
            ItemEffect(burger, BaseItem("burger"), () => { }, () => { }, health.SetAmount, 5);
            ItemEffect(burger, BaseItem("burger_upgrade"), () => { }, () => { }, health.SetAmount, 10);

            var funnel = Object.FindObjectOfType<FunnelSystem>();
            funnel.Set("refillers", Object.FindObjectsOfType<SpecialPowerSlotProxy>().Select(p => p.GetComponent<EnergyRefiller>()).ToArray());
            Object.FindObjectOfType<DicePowerLogic>().Set("slotManager", Object.FindObjectOfType<SpecialPowerSlotManager>());
            var rater = (RunRater)Fields.Get(RAGameManager.FindInstance(), "runRater");
            Object.FindObjectOfType<CalculatorItemLogic>().Set("ratingReferences", rater.OrderedRatables.OfType<KillRatingPoints>().ToArray());
        }

        // The logic of the items in the base; they show their feedback on the powers' part's item
        // feedback bar and world marks.
        private static void BaseItemLogic()
        {
            var root = new GameObject("Base Item Logic", typeof(BaseEquip)).transform;
            var burger = ItemLogic<BurgerItemFeedback>(root, "burger")
                .Set("itemRef", BaseItem("burger")).Set("initialDelay", 0.5f).Set("initialDelayPerSurvivor", 0.2f)
                .Set("delayBetweenFeedbacks", 0.5f).Set("feedbackShowTime", 1.5f);
            burger.gameObject.SetActive(false);
            ItemEffect(root.gameObject, BaseItem("burger"), () => burger.gameObject.SetActive(true), () => burger.gameObject.SetActive(false), null, 0);

            var calculator = ItemLogic<CalculatorItemLogic>(root, "calculator").Set("apsAndPrecisionBuffPerStep", 0.05f).Set("damageBuffPerStep", 0.05f).Set("stepSize", 1);
            calculator.gameObject.AddComponent<CalculatorItemFeedback>().Set("itemRef", BaseItem("calculator"))
                .Set("calcDescription", BaseItemDescription("calculator", ScriptableObject.CreateInstance<CalculatorDescriptionProvider>().Set("statsDescriptionWrapper", "base_items/calculator_damage")))
                .Set("calcUpgradeDescription", BaseItemDescription("calculator_upgrade", ScriptableObject.CreateInstance<CalculatorDescriptionProvider>().Set("statsDescriptionWrapper", "base_items/calculator_speed")));
            ItemEffects(calculator.gameObject, "calculator", calculator.ActivateCalculator, calculator.DeactivateCalculator, calculator.ActivateCalcUpgrade, calculator.DeactivateCalcUpgrade);

            var copycat = ItemLogic<CopycatItemLogic>(root, "copycat").Set("playerInventory", BaseItemInventory()).Set("possibleEquipables", CopyableBaseItems()).Set("copyCatItem", BaseItem("copycat"));
            foreach (var id in new[] { "copycat", "copycat_upgrade" })
            {
                BaseItemDescription(id, ScriptableObject.CreateInstance<CopycatDescriptionProvider>().Set("copiedDescriptionWrapper", "base_items/copied").Set("copiedDescriptionColor", Color.yellow));
            }
            ItemEffects(copycat.gameObject, "copycat", copycat.ActivateCopyCat, copycat.DisableCopyCat, copycat.ActivateUpgrade, copycat.DisableUpgrade);

            var dice = Power("dice");
            var diceDescription = ScriptableObject.CreateInstance<DiceDescriptionProvider>().Set("standardDescription", "powers/dice_description")
                .Set("copiedDescriptionWrapper", "base_items/copied").Set("copiedDescriptionColor", Color.yellow);
            dice.Set("optionalDescriptionProvider", diceDescription);
            ((ScriptableObject)dice.Upgrade).Set("optionalDescriptionProvider", ScriptableObject.Instantiate(diceDescription)
                .Set("standardDescription", "powers/dice_upgraded_description").Set("isForUpgrade", true));
            ItemLogic<DicePowerLogic>(root, "dice").Set("playerInventory", PowerInventory()).Set("possibleEquipables", SpecialPowers()).Set("dicePowerDefinition", dice);

            var domino = ItemLogic<DominoItemLogic>(root, "domino");
            domino.gameObject.AddComponent<DominoItemFeedback>().Set("itemRef", BaseItem("domino"));
            ItemEffects(domino.gameObject, "domino", () => { domino.IsActive = true; domino.ActivateDomino(); }, () => { domino.IsActive = false; domino.DeactivateDomino(); },
                domino.ActivateDominoUpgrade, domino.DeactivateDominoUpgrade);

            var recycler = ItemLogic<FoodRecycler>(root, "recycler").Set("chanceToRecycle", 30).Set("foodAmount", 2).Set("itemRef", BaseItem("recycler")).Set("feedbackShowTime", 1.5f).Set("feedbackDelay", 1f);
            recycler.gameObject.SetActive(false);
            recycler.gameObject.AddComponent<OnEnableFeedbackForEquipEffect>().Set("equipableHolder", BaseItem("recycler"));
            // Its object is made when the recycler goes into a slot and destroyed when it leaves; the
            // upgrade reaches the kept original and the one made.
            FoodRecycler made = null;
            UnityAction<int> payout = amount =>
            {
                recycler.IncreaseFoodPayout(amount);
                if (made != null)
                {
                    made.IncreaseFoodPayout(amount);
                }
            };
            ItemEffects(root.gameObject, "recycler", () => (made = Object.Instantiate(recycler, root)).gameObject.SetActive(true), () => Object.Destroy(made.gameObject), () => payout(2), () => payout(-2));
            RunPoint("Food Recycled Pivot", null, new Vector3(2f, 24f, 0f)).gameObject.AddComponent<FoodRecycledFeedbackPivot>();

            ItemLogic<FunnelSystem>(root, "funnel").Set("funnelItems", new[] { BaseItem("funnel") });

            var scissors = ItemLogic<ScissorsItemLogic>(root, "scissors").Set("itemRef", BaseItem("scissors")).Set("feedbackShowTime", 1f).Set("standardChance", 0.05f).Set("upgradeChance", 0.1f);
            ItemEffects(scissors.gameObject, "scissors", scissors.ActivateScissors, scissors.DeactivateScissors, scissors.ActivateScissorsUpgrade, scissors.DeactivateScissorsUpgrade);

            var lucky = ItemLogic<ItemUpgrader>(root, "lucky_coin").Set("itemInventory", BaseItemInventory()).Set("itemRef", BaseItem("lucky_coin")).Set("feedbackShowTime", 1.5f);
            ItemEffects(lucky.gameObject, "lucky_coin", () => lucky.AddChance(20f), () => lucky.AddChance(-20f), () => lucky.AddChance(20f), () => lucky.AddChance(-20f));
        }

        // The medkit's heal, among the basic heals while the medkit is in a slot.
        private static Usable MedkitHeal(Transform parent, EnergyType energy)
        {
            var heal = HealUsable("Medkit Heal", parent, energy, 10, "usables/medkit_heal");
            heal.GetComponent<SurvivorHealer>().Set("healAmount", 60);
            heal.gameObject.AddComponent<EquipLock>().Set("equipableHolder", BaseItem("medkit"));
            return heal;
        }

        private static T ItemLogic<T>(Transform parent, string id) where T : Component
        {
            var go = new GameObject(id + " Logic");
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        // The effects of an item and its upgrade: each calls its logic's switch on and off.
        private static void ItemEffects(GameObject go, string id, UnityAction on, UnityAction off, UnityAction upgradeOn, UnityAction upgradeOff)
        {
            ItemEffect(go, BaseItem(id), on, off, null, 0);
            ItemEffect(go, BaseItem(id + "_upgrade"), upgradeOn, upgradeOff, null, 0);
        }

        // An equip effect; an amount given goes to the call while the item is in a slot and back to 0 after.
        private static void ItemEffect(GameObject go, IEquipable item, UnityAction on, UnityAction off, UnityAction<int> amount, int value)
        {
            var equipped = new UnityEvent();
            var unequipped = new UnityEvent();
            equipped.AddListener(on);
            unequipped.AddListener(off);
            if (amount != null)
            {
                UnityEditor.Events.UnityEventTools.AddIntPersistentListener(equipped, amount, value);
                UnityEditor.Events.UnityEventTools.AddIntPersistentListener(unequipped, amount, 0);
            }
            go.AddComponent<GenericEquipEffect>().Set("equipableHolder", item).Set("actionWhenEquipped", equipped).Set("actionWhenUnequipped", unequipped);
        }

        // The description an item's logic computes, on the item's asset.
        private static T BaseItemDescription<T>(string id, T description) where T : AbstractDescriptionProvider
        {
            BaseItem(id).Set("optionalDescriptionProvider", description.Set("standardDescription", "base_items/" + id + "_description").Set("isForUpgrade", id.EndsWith("_upgrade")));
            return description;
        }
    }
}
