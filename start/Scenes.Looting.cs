using System.Linq;
using MapGeneration;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    public static partial class Scenes
    {
        // Looting on the map: the player's loot click sends the nearest survivor to search a house
        // (the map's house spawner places them) or car over time; what drops, drawn by the map's
        // loot level, is dragged to the nearest survivor: parts, food and tools into its loot sack,
        // banked at the base, weapons and powers into their inventories.
        static partial void GameLooting(GameObject camera, RectTransform canvas)
        {
            new GameObject("Loot Drag Executer").AddComponent<LootDragExecuter>();
            new GameObject("Currency Looter").AddComponent<CurrencyLooter>();
            var pickups = LootPickups();
            new GameObject("Searchable Container Manager").AddComponent<SearchableContainerManager>()
                .Set("itemList", LootList(pickups.Parts, 5f, pickups.Food, 3f, pickups.Weapon, 1f));
            RunOnLoaded(LootSquad);

            // The loot button's glyph over the loot the pointer is on, and the gamepad's loot button,
            // which loots at the screen's centre while a gamepad is used.
            var glyph = UI("Context Loot Glyph", canvas, new Vector2(120f, 40f));
            var shown = UI("Glyph", glyph, new Vector2(120f, 40f)).gameObject;
            glyph.gameObject.AddComponent<CanvasGroup>();
            glyph.gameObject.AddComponent<ContextLootGlyphFeedback>().Set("tweenSetting", PanelTween(0.2f, 0.2f)).Set("hidableObject", shown).Set("text", Text("Text", shown.transform));
            var looter = new GameObject("Controller Looter", typeof(HideIfNotUsingController));
            PowerButton(looter, RewiredButtonKey.UseLooter, looter.AddComponent<ControllerActivatedLooter>().ActivateLooter);
            // The boss drops parts now and then while it is hit.
            Zombie("butcher").LeveledPrefabs[0].gameObject.AddComponent<GivePartsOnHit>()
                .Set("chanceToGive", 0.3f).Set("dropTimeout", 2f).Set("onHitAmount", new GameBalance.GameEconomyAmount { Parts = 2 });
        }

        public struct LootPickupSet
        {
            public GameObject Parts;
            public GameObject Food;
            public GameObject Tools;
            public GameObject Weapon;
            public GameObject Power;
            public GameObject Bandage;
            public GameObject EnergyDrink;
            public GameObject Item;
            public GameObject PartsBundle;
        }

        // The pickups a lootable drops: parts, food and tools for the loot sack, a weapon rolled by
        // rarity and loot level, a power the squad doesn't own yet.
        public static LootPickupSet LootPickups()
        {
            // Prefabs, made once for the project's weapon inventory.
            if (lootPickups.Weapon != null && (Inventory)Fields.Get(lootPickups.Weapon.GetComponent<LootableWeapon>(), "targetInventory") == WeaponInventory())
            {
                return lootPickups;
            }
            var lists = LootWeaponLists();
            var weapon = LootPickup<LootableWeapon>("Weapon Loot");
            weapon.Set("weaponTypeLists", lists)
                .Set("fallbackList", lists[0])
                .Set("weaponWhiteList", Fields.Get(lists[0], "input"))
                .Set("targetInventory", WeaponInventory())
                .Set("weaponRenderer", new[] { weapon.GetComponent<SpriteRenderer>() })
                .Set("allowCharacterLoot", true);
            var rareness = UI("Rareness", weapon.transform, Vector2.zero).gameObject.AddComponent<SpriteRenderer>();
            weapon.gameObject.AddComponent<SpecialLootHighlight>().Set("rarenessIndicators", new[] { rareness }).Set("lineRarenessIndicators", new LineRenderer[0]);
            var bundle = LootPickup<RewardWorldspaceLoot>("Parts Bundle Loot").Set("reward", new RewardDefinition
            {
                RewardType = ScriptableObject.CreateInstance<PartsRewardType>().Set("icon", RunBlankSprite()), Arguments = new RewardArguments { Amount = 25 }
            });
            bundle.Set("iconImage", UI("Icon", bundle.transform, new Vector2(1f, 1f)).gameObject.AddComponent<Image>());
            var parts = LootCurrency("Parts Loot", new GameBalance.GameEconomyAmount { Parts = 10 });
            parts.AddComponent<DestroyWithChance>().Set("setting", DailyMod<ScrapOnlyAtEndOfDay>("Scrap Only At End Of Day", DailyModType.Negative));
            WeaponDuplication(weapon.gameObject);
            return lootPickups = new LootPickupSet
            {
                Parts = parts,
                Food = LootCurrency("Food Loot", new GameBalance.GameEconomyAmount { Food = 1 }),
                Tools = LootCurrency("Tools Loot", new GameBalance.GameEconomyAmount { Tools = 1 }),
                Weapon = weapon.gameObject,
                Power = LootPickup<LootablePower>("Power Loot")
                    .Set("inventory", PowerInventory())
                    .Set("powerList", SpecialPowers()).gameObject,
                Bandage = LootPickup<HealLoot>("Bandage Loot").Set("amount", 20).gameObject,
                EnergyDrink = LootPickup<BuffLootable>("Energy Drink Loot").Set("buffLength", 20f)
                    .Set("buffs", new[] { new BuffDefinition { type = BuffType.AttackSpeedFactor, amount = 0.2f } }).gameObject,
                Item = LootPickup<DropableRareItem>("Base Item Loot").Set("baseEquipables", BaseItems()).Set("inventory", BaseItemInventory())
                    .Set("forcedItems", new BaseItemDefinition[0]).gameObject,
                PartsBundle = bundle.gameObject
            };
        }

        private static LootPickupSet lootPickups;

        // What a house or crate holds for each loot level (LOWEST to EXTRAORDINARY): more common
        // loot and a chance of rare loot as the level rises.
        public static WorldLootCrateSpecification[] LootCrateTypes(LootPickupSet pickups)
        {
            var regular = LootList(pickups.Parts, 6f, pickups.Food, 3f, pickups.Tools, 1f, pickups.Bandage, 1f);
            var rare = LootList(pickups.Weapon, 3f, pickups.Power, 1f, pickups.Item, 1f, pickups.EnergyDrink, 1f, pickups.PartsBundle, 1f);
            return new[] { 1, 2, 3, 4, 5 }.Select(level => ScriptableObject.CreateInstance<WorldLootCrateSpecification>()
                .Set("minRandomItems", level + 1)
                .Set("maxRandomItems", level + 3)
                .Set("minRareItems", level / 3)
                .Set("additionalRareItems", 1)
                .Set("additionalRareItemChance", 0.3f)
                .Set("regularList", regular)
                .Set("rareList", rare)
                .Set("spawnChance", 6f - level)).ToArray();
        }

        // A house the house spawner puts on a building's site, or one a building holds, searched
        // from the building's door.
        public static LootableHouse LootHousePrefab(Transform building = null)
        {
            return Lootable<LootableHouse>("Lootable House", 4f, new Vector2(3f, 3f), building);
        }

        // A car on the map; the searchable container manager decides at the wave's start what it holds.
        public static SearchableContainer LootContainerPrefab(Transform building = null)
        {
            var car = Lootable<SearchableContainer>("Searchable Car", 3f, new Vector2(2f, 1f), building);
            car.gameObject.AddComponent<ContainerWeaponLoot>();
            return car.Set("containerRenderer", car.GetComponent<SpriteRenderer>()).Set("searchedSprite", RunBlankSprite());
        }

        // A crate dropped on the map, pried open over time.
        public static LootableCrate LootCratePrefab()
        {
            var crate = Lootable<LootableCrate>("Loot Crate", 2f, new Vector2(1f, 1f));
            return crate.Set("crateRenderer", crate.GetComponent<SpriteRenderer>()).Set("openedSprite", RunBlankSprite());
        }

        // What the player does on the map to loot: points at the world position and presses the
        // loot button for a frame.
        public static void ClickLoot(Vector3 worldPosition)
        {
            Input.SetMousePosition(UnityEngine.Camera.main.WorldToScreenPoint(worldPosition));
            var player = Rewired.ReInput.players.GetPlayer(0);
            var button = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UseLooter);
            player.SetButton(button, true, Rewired.ReInput.controllers.Mouse);
            EngineLoop.Step(EngineLoop.FrameTime);
            player.SetButton(button, false, Rewired.ReInput.controllers.Mouse);
            EngineLoop.Step(EngineLoop.FrameTime);
        }

        // The start's player, once the squad is out on the map: has the house nearest to the squad
        // searched and its loot carried.
        public static void PlayLooting()
        {
            var house = LootNearestHouse();
            ClickLoot(house.transform.position);
            EngineLoop.RunUntil(() => house.WasLootet, 30f);
            EngineLoop.Run(5f);
        }

        // Once the squad is out of the truck on the map, the house on a site nearest to it.
        public static LootableHouse LootNearestHouse()
        {
            var squad = SurvivorManager.Instance;
            EngineLoop.RunUntil(() => GUIStateManager.Instance.CurrentState == GUIState.Game && squad.AliveSurvivorsInTeam.All(s => s.IsVisible), 30f);
            var truck = Object.FindObjectOfType<SurvivorTruck>().transform.position;
            return Object.FindObjectsOfType<LootableHouse>().Where(h => h.GetComponentInParent<DestroyIfNotFrontFacing>() != null)
                .OrderBy(h => Vector2.Distance(h.Position, truck)).First();
        }

        // Until the map's own spawners place them, a lootable stands on walkable ground at an offset
        // from the map's survivor spawn, once the map's graph is scanned, until the map is cleaned up.
        public static void LootPlaceOnMap(Component prefab, Vector2 offset)
        {
            RunOnLoaded(() =>
            {
                var map = GameObjectSingleton<MapGenerationCoordinator>.Instance;
                var graph = GameObjectSingleton<GraphUpdateManager>.Instance;
                GameObject placed = null;
                map.SurvivorSpawnDetermined += spawn =>
                {
                    System.Action place = null;
                    place = () =>
                    {
                        graph.GraphScanned -= place;
                        placed = Object.Instantiate(prefab.gameObject, PathfindingHelper.ClosestPosition(spawn.position + (Vector3)offset), Quaternion.identity);
                    };
                    graph.GraphScanned += place;
                };
                map.MapCleanedUp += () =>
                {
                    if (placed != null)
                    {
                        Object.Destroy(placed);
                    }
                };
            });
        }

        // What looting needs of the rest of the scene: survivors that carry a loot sack and search
        // what they are sent to, and the kills that now and then drop parts.
        private static void LootSquad()
        {
            var survivor = (GameObject)Fields.Get(Object.FindObjectOfType<SurvivorManager>(), "characterPrefab");
            var sack = survivor.GetComponent<LootSack>();
            if (sack == null)
            {
                sack = survivor.AddComponent<LootSack>();
                survivor.AddComponent<CharacterLoot>().Set("lootSack", sack);
            }
            if (survivor.GetComponent<LootableProgressLootBehaviour>() == null)
            {
                survivor.AddComponent<LootableProgressLootBehaviour>();
                survivor.AddComponent<LootHandler>().Set("enemyLayerMask", (LayerMask)(1 << CombatLayer("EnemyUnit")));
                survivor.AddComponent<PickUpInRadius>().Set("lootActionRadius", 0.5f).Set("mask", (LayerMask)1).Set("moveSpeed", 2f).Set("pickUpRate", 0.5f).Set("radius", 1.5f);
            }
            Object.FindObjectOfType<global::TileMapGenerator>().gameObject.AddComponent<CleanupLootshines>();
            new GameObject("Zombie Loot Drops").AddComponent<ZombieDropOnDeathManager>()
                .Set("prefab", LootPickups().Parts)
                .Set("dropChance", 0.25f)
                .Set("probabilityString", "zombie_parts")
                .Set("usePooling", true);

            var houses = Object.FindObjectOfType<LootableHouseSpawner>();
            if (houses != null)
            {
                houses.FinishedSpawning += () =>
                {
                    foreach (var house in Object.FindObjectsOfType<LootableHouse>())
                    {
                        house.Looted += l => Debug.Log($"House searched: {l.ContainedPrefabs.Length} pickups dropped");
                    }
                };
            }
            RAGameManager.FindInstance().WaveWon += wave => Debug.Log($"Loot carried home: {GameBalance.Instance.TemporaryBalance.Parts} parts, {GameBalance.Instance.TemporaryBalance.Food} food, {GameBalance.Instance.TemporaryBalance.Tools} tools");
        }

        // A car left at a dead end; the container manager decides at the wave's start what it holds.
        public static void LootTileCar(Transform tile)
        {
            var car = LootContainerPrefab(tile);
            car.transform.localPosition = new Vector3(5f, 5f, 0f);
            car.GetComponent<BoxCollider2D>().isTrigger = true;
            car.gameObject.AddComponent<DestroyOutsideOfPlayableArea>();
        }

        // The shine over a lot, which the house spawner may fill with a lootable house; cleaned up
        // as the wave begins where the lot holds no house with loot (by the tile map, which holds
        // the tiles).
        public static void LootShine(Transform lot)
        {
            new GameObject("Loot Shine", typeof(SpriteRenderer), typeof(LootShine)).transform.SetParent(lot, false);
        }

        // What a house block holds besides its houses: a tree whose fruit a survivor shakes down
        // (more on a rare map), leaving a stump, and a treasure that only a survivor whose skill
        // reached its top level finds.
        public static void LootTileLootables(Transform tile)
        {
            var pickups = LootPickups();
            var tree = Lootable<LootableTree>("Lootable Tree", 2f, new Vector2(1f, 1f), tile);
            tree.transform.localPosition = new Vector3(5f, 5f, 0f);
            tree.GetComponent<BoxCollider2D>().isTrigger = true;
            tree.gameObject.AddComponent<DestroyOutsideOfPlayableArea>();
            var stump = new GameObject("Stump", typeof(SpriteRenderer));
            stump.transform.SetParent(tree.transform, false);
            stump.SetActive(false);
            var fruit = new GameObject("Fruit", typeof(SpriteRenderer));
            fruit.transform.SetParent(tree.transform, false);
            tree.Set("visualLootHolder", fruit).Set("destroyable", stump);
            var content = tree.gameObject.AddComponent<ManualProgressLootableContent>().Set("lootAmount", 2).Set("possibleWeightedLoot", new[]
            {
                new WeightedLoot { Prefab = pickups.Food, Amount = 1, Weight = 3 }, new WeightedLoot { Prefab = pickups.Parts, Amount = 1, Weight = 1 }
            });
            var rare = tree.gameObject.AddComponent<RareMissionModifier>().Set("RareMissionChange", new UnityEngine.Events.UnityEvent());
            UnityEditor.Events.UnityEventTools.AddIntPersistentListener(rare.RareMissionChange, Fields.Setter<int>(content, "LootAmount"), 4);
            RunOnLoaded(() => rare.Set("missionManager", RAGameManager.FindInstance().MissionManager));

            var treasure = Lootable<LootableTreasure>("Treasure", 3f, new Vector2(1f, 1f), tile);
            treasure.transform.localPosition = new Vector3(5f, 2f, 0f);
            treasure.GetComponent<BoxCollider2D>().isTrigger = true;
            treasure.gameObject.AddComponent<DestroyOutsideOfPlayableArea>();
            var chest = new GameObject("Chest", typeof(SpriteRenderer));
            chest.transform.SetParent(treasure.transform, false);
            treasure.Set("neccessarySkill", RunPersistency().Skins.Objects<CharacterSkinDefinition>().First(s => s.Skill != null).Skill)
                .Set("prefabLoot", pickups.Tools).Set("visualLootHolder", chest);
        }

        // A lootable prefab, or one in a building prefab.
        private static T Lootable<T>(string name, float time, Vector2 size, Transform building = null) where T : ProgressLootable
        {
            var root = building == null ? EngineLoop.NewPrefab(name) : new GameObject(name);
            root.transform.SetParent(building, false);
            root.AddComponent<SpriteRenderer>();
            root.AddComponent<BoxCollider2D>().size = size;
            return root.AddComponent<T>()
                .Set("containedPrefabs", new GameObject[0])
                .Set("progressCanvas", LootProgress(root.transform))
                .Set("timeNeeded", time)
                .Set("lootDropRadius", 2f);
        }

        // The bar over a lootable that fills while a survivor searches it.
        private static LootProgressCanvas LootProgress(Transform parent)
        {
            var tween = PanelTween(0.2f, 0.2f);
            var container = UI("Loot Progress", parent, new Vector2(40f, 8f));
            container.localPosition = new Vector3(0f, 1.5f, 0f);
            var pointer = UI("Pointer", container, new Vector2(8f, 8f));
            return container.gameObject.AddComponent<LootProgressCanvas>()
                .Set("fill", UI("Fill", container, new Vector2(40f, 8f)).gameObject.AddComponent<Image>())
                .Set("dots", UI("Dots", container, new Vector2(12f, 4f)).gameObject.AddComponent<Image>())
                .Set("dotAnimInterval", 0.3f)
                .Set("pointerArrow", pointer)
                .Set("pointerStart", UI("Pointer Start", container, Vector2.zero))
                .Set("pointDistance", 0.2f)
                .Set("container", container)
                .Set("popupTween", tween)
                .Set("pixelHeight", 16)
                .Set("particlePivot", container);
        }

        private static GameObject LootCurrency(string name, GameBalance.GameEconomyAmount amount)
        {
            return LootPickup<ScrapItem>(name).Set("currencyAmount", amount).gameObject;
        }

        private static T LootPickup<T>(string name) where T : AbstractCurrencyLoot
        {
            var pickup = EngineLoop.NewPrefab(name, typeof(SpriteRenderer), typeof(CircleCollider2D));
            pickup.GetComponent<CircleCollider2D>().isTrigger = true;
            pickup.GetComponent<CircleCollider2D>().radius = 0.3f;
            return pickup.AddComponent<T>();
        }

        private static DropableItemsList LootList(params object[] prefabsAndWeights)
        {
            var items = new Configuration.WeightedItem[prefabsAndWeights.Length / 2];
            for (var i = 0; i < items.Length; i++)
            {
                items[i] = new Configuration.WeightedItem { itemPrefab = (GameObject)prefabsAndWeights[2 * i], weight = (float)prefabsAndWeights[2 * i + 1] };
            }
            return ScriptableObject.CreateInstance<DropableItemsList>().Set("weightedItems", items);
        }
    }
}
