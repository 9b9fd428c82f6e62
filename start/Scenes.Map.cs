using System.Collections.Generic;
using System.Linq;
using MapGeneration;
using Pathfinding;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        private static readonly Direction[] MapDirections = { Direction.Up, Direction.Down, Direction.Left, Direction.Right };

        // The map the truck drives to: the generator with its bank of tiles (every road shape, dead
        // ends and house blocks) and the special buildings it places first, the pathfinding graph
        // that follows the map, and what populates the map once it stands: lootable houses and the
        // survivor house, hazards, billboards, loot crates, weather and the holiday specials.
        static partial void GameMap(GameObject camera, RectTransform canvas)
        {
            var obstacles = MapObstacleLayer();
            var settings = MapSettings(obstacles);

            var map = new GameObject("Map Generation");
            var generator = new GameObject("Tile Map").AddComponent<global::TileMapGenerator>();
            generator.Settings = settings;
            map.AddComponent<MapGenerationCoordinator>()
                .Set("tileMapGenerator", generator)
                .Set("mapAdjuster", map.AddComponent<AdjustMapToMission>().Set("defaultSettings", settings))
                .Set("playableArea", UI("Playable Area", null, Vector2.zero));

            var astar = new GameObject("A*").AddComponent<AstarPath>();
            astar.gameObject.AddComponent<GraphUpdateManager>();
            astar.gameObject.AddComponent<AStarGraphResizer>();
            astar.gameObject.AddComponent<AStarBaseRescanner>();
            var grid = astar.data.AddGraph<GridGraph>();
            grid.nodeSize = 1f;
            grid.collision.mask = 1 << obstacles;

            MapPopulation(obstacles);
            MapHoliday();
            RunOnLoaded(() =>
            {
                MapMissions();
                // Until the zombies' part places the spawner whose spawn points the hazards keep
                // away from.
                if (Object.FindObjectOfType<ProgressBasedZombieSpawner>(true) == null)
                {
                    new GameObject("Zombie Spawner").AddComponent<ProgressBasedZombieSpawner>().Set("spawnPoints", new Transform[0]).enabled = false;
                }
                MapLog();
            });
        }

        // Walls and fences are on their own layer, which the graph, the spawners and sight checks look for.
        private static int MapObstacleLayer()
        {
            if (LayerMask.NameToLayer("Obstacles") < 0)
            {
                LayerMask.SetLayerName(Enumerable.Range(8, 24).First(l => LayerMask.LayerToName(l) == ""), "Obstacles");
            }
            return LayerMask.NameToLayer("Obstacles");
        }

        // The generation settings: one bank with a tile for every set of road edges (crossing,
        // straights, corners, T junctions, dead ends and the house block without a road), a first
        // pass that places one special building, and the ring of border tiles around the map.
        private static TileMapGenSetting MapSettings(int obstacles)
        {
            var nightLight = EngineLoop.NewPrefab("Night Light", typeof(SpriteRenderer));
            var hazard = MapHazardPrefab();
            var bank = new TileMapGenSetting.TileBank();
            for (var roads = 0; roads < 16; roads++)
            {
                var directions = MapDirections.Where((d, i) => (roads & (1 << i)) != 0).ToArray();
                var name = directions.Length == 0 ? "House Block" : (directions.Length == 1 ? "Dead End " : "Road ") + string.Join(" ", directions);
                var tile = MapTile(name, obstacles, directions);
                MapHouse(tile.transform, new Vector2(2f, 8f), obstacles, nightLight, true);
                MapHouse(tile.transform, new Vector2(8f, 8f), obstacles, nightLight, true);
                MapPoint<HazardSpawnPoint>("Hazard Spawn", tile.transform, new Vector2(2f, 2f)).Set("possiblehazardPrefabs", new[] { hazard });
                MapPoint<CrateSpawnPoint>("Crate Spawn", tile.transform, new Vector2(8f, 2f));
                MapPoint<BillBoardSpawnPoint>("Billboard Spawn", tile.transform, new Vector2(8f, 3.5f)).gameObject.AddComponent<DestroyOutsideOfPlayableArea>();
                MapPoint<InitialLurkingZombieSpawnpoint>("Lurking Zombies", tile.transform, new Vector2(2f, 3.5f)).Set("spawnRadius", 1f).gameObject.AddComponent<DestroyOutsideOfPlayableArea>();
                if (directions.Length == 0)
                {
                    LootTileLootables(tile.transform);
                    MapDestroyables(tile.transform);
                }
                if (directions.Length == 1)
                {
                    LootTileCar(tile.transform);
                }
                bank.Tiles.Add(tile.GetComponent<TilePrefab>());
            }

            var settings = ScriptableObject.CreateInstance<TileMapGenSetting>();
            settings.name = "Map";
            settings.TileSize = new Vector2(10f, 10f);
            settings.GenerateEdgeTiles = true;
            settings.tileBank.Add(bank);
            settings.firstPasses.Add(new TileMapGenSetting.FirstPass { possibleTiles = MapSpecialTiles() });
            return settings;
        }

        // The special buildings the first pass may place, each filling a house block: project
        // assets, which a map event may also ask for.
        public static FirstPassTile[] MapSpecialTiles()
        {
            var kinds = new[] { typeof(Hospital), typeof(Supermarket), typeof(FireStation), typeof(Garage), typeof(Gym), typeof(HardwareStore), typeof(Warehouse), typeof(BurgerBuilding), typeof(Graveyard) };
            return kinds.Select(kind => ProjectAsset<FirstPassTile>(kind.Name + " Block", cluster =>
            {
                var tile = MapTile(kind.Name + " Block", MapObstacleLayer());
                MapSpecialBuilding(tile.transform, kind, MapObstacleLayer());
                cluster.SubTiles.Add(new FirstPassTile.SubTile { tilePrefab = tile.GetComponent<TilePrefab>() });
            })).ToArray();
        }

        // A tile, its corner at the cell's corner: roads from the middle to the given edges; every
        // other edge is fenced off, and opens to a path when the generator joins it to the
        // neighbouring tile.
        private static GameObject MapTile(string name, int obstacles, params Direction[] roads)
        {
            var root = EngineLoop.NewPrefab(name, typeof(TilePrefab), typeof(RootPrefab));
            MapPiece("Ground", root.transform, new Vector2(5f, 5f), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = MapTileSet().GroundSprite;
            var tile = root.GetComponent<TilePrefab>();
            tile.Connections = MapDirections.Select(d => new ConnectionSpecification(roads.Contains(d) ? ConnectionType.Road : ConnectionType.House, d)).ToList();
            tile.joiners = new List<TileJoiner>();
            foreach (var direction in MapDirections)
            {
                var edge = new Vector2(5f, 5f) + direction.GetVector() * 4.875f;
                if (roads.Contains(direction))
                {
                    MapPiece("Road " + direction, root.transform, (edge + new Vector2(5f, 5f)) / 2f, typeof(SpriteRenderer));
                    continue;
                }
                var fence = MapPiece("Fence " + direction, root.transform, edge, typeof(BoxCollider2D));
                fence.layer = obstacles;
                fence.GetComponent<BoxCollider2D>().size = direction == Direction.Up || direction == Direction.Down ? new Vector2(10f, 0.25f) : new Vector2(0.25f, 10f);
                var path = MapPiece("Path " + direction, root.transform, edge, typeof(SpriteRenderer));
                path.SetActive(false);
                tile.joiners.Add(new TileJoiner { direction = direction, HideOnJoin = { fence }, ShowOnJoin = { path } });
            }
            return root;
        }

        // A house on a corner lot: its walls, door, banner, window and loot shine, and the site the
        // house spawner may turn into a lootable house; on a survivor lot the survivor who may wait
        // inside, with the zombies lurking around the house then.
        private static Transform MapHouse(Transform tile, Vector2 position, int obstacles, GameObject nightLight, bool survivorLot)
        {
            var house = MapComposite("House", tile, position, new Vector2(3f, 3f), obstacles);
            MapPiece("Door", house, new Vector2(0f, -1.4f), typeof(LootableHouseDoorTarget));
            ((RectTransform)MapPiece("Site", house, new Vector2(0f, -1.25f), typeof(RectTransform), typeof(DestroyIfNotFrontFacing)).transform).sizeDelta = new Vector2(3f, 0.5f);
            MapPiece("Window", house, new Vector2(-0.75f, 0.5f), typeof(WindowMarker));
            var banner = MapPiece("Banner", house, new Vector2(0f, 2f), typeof(LootableHouseFeedback));
            banner.GetComponent<LootableHouseFeedback>()
                .Set("lootBanner", MapPiece("Loot Banner", banner.transform, Vector2.zero, typeof(SpriteRenderer)))
                .Set("helpBanner", MapPiece("Help Banner", banner.transform, Vector2.zero, typeof(SpriteRenderer)));
            LootShine(house);
            if (!survivorLot)
            {
                return house;
            }
            var survivor = MapPiece("Survivor", house, Vector2.zero, typeof(SurvivorHouseLootRepresentation));
            var waiting = MapPiece("Waiting Survivor", survivor.transform, Vector2.zero, typeof(SpriteRenderer));
            waiting.SetActive(false);
            var lurkers = MapPiece("Lurking Zombies", survivor.transform, Vector2.zero);
            foreach (var x in new[] { -2f, 2f })
            {
                MapPoint<InitialLurkingZombieSpawnpoint>("Lurking Zombie", lurkers.transform, new Vector2(x, -2f)).Set("isActive", false).Set("spawnRadius", 1f);
            }
            survivor.GetComponent<SurvivorHouseLootRepresentation>()
                .Set("character", waiting.GetComponent<SpriteRenderer>())
                .Set("characterContainer", waiting)
                .Set("houseFeedback", banner.GetComponent<LootableHouseFeedback>())
                .Set("supportsNightHouse", true)
                .Set("nightLightPrefab", nightLight)
                .Set("ZombieSpawnsContainer", lurkers.transform);
            return house;
        }

        // A special building filling a house block: a lootable house of its own, its loot set by
        // the map's loot level, with a map piece among it.
        private static void MapSpecialBuilding(Transform tile, System.Type kind, int obstacles)
        {
            var house = MapBlockHouse(tile, kind.Name, obstacles).gameObject;
            house.AddComponent(kind);
            house.AddComponent<ManualLootModifier>().Set("lootamounts", MapLootNiveus.Select((level, i) => new LootAmountForLootLevel { mapLootNiveu = level, Amount = 3 + i }).ToArray());
            house.AddComponent<ManualLootableHouseLoot>()
                .Set("basicLootAmount", 1)
                .Set("basiclootSpecifications", new[]
                {
                    new ManualLootableHouseLoot.LootSpec { prefab = MapLoot("Food"), maxSpawns = 3, minSpawns = 1 },
                    new ManualLootableHouseLoot.LootSpec { prefab = MapPiecePrefab(), maxSpawns = 1, minSpawns = 1 }
                })
                .Set("lootSpecifications", new[]
                {
                    new ManualLootableHouseLoot.LootSpec { prefab = MapLoot("Parts"), maxSpawns = 5 },
                    new ManualLootableHouseLoot.LootSpec { prefab = MapLoot("Tools"), maxSpawns = 2 }
                });
        }

        // A lootable building filling a house block, its door at the front.
        private static LootableHouse MapBlockHouse(Transform tile, string name, int obstacles)
        {
            var building = MapComposite(name, tile, new Vector2(5f, 6f), new Vector2(5f, 4f), obstacles);
            MapPiece("Door", building, new Vector2(0f, -2.4f), typeof(LootableHouseDoorTarget));
            return LootHousePrefab(building);
        }

        private static readonly MapLootNiveu[] MapLootNiveus = { MapLootNiveu.LOWEST, MapLootNiveu.LOW, MapLootNiveu.NORMAL, MapLootNiveu.GOOD, MapLootNiveu.EXTRAORDINARY };

        // A building's root, its rect spanning the building, with its walls.
        private static Transform MapComposite(string name, Transform tile, Vector2 position, Vector2 size, int obstacles)
        {
            var building = MapPiece(name, tile, position, typeof(RectTransform), typeof(CompositePrefab), typeof(BuildingHeightController));
            ((RectTransform)building.transform).sizeDelta = size;
            building.GetComponent<BuildingHeightController>().BuildingHeight = size.y;
            var walls = MapPiece("Walls", building.transform, new Vector2(0f, 0.25f), typeof(BoxCollider2D));
            walls.layer = obstacles;
            walls.GetComponent<BoxCollider2D>().size = size - new Vector2(0f, 0.5f);
            return building.transform;
        }

        // A tree and a car wreck on a house block, which an explosion breaks: the tree bursts and
        // leaves its trunk, the wreck burns out; a tree grown into another one is removed.
        private static void MapDestroyables(Transform tile)
        {
            var tree = MapPiece("Destroyable Tree", tile, new Vector2(3.5f, 5f), typeof(RectTransform), typeof(BoxCollider2D), typeof(DestroyableTree), typeof(DestroyOnOverlap));
            ((RectTransform)tree.transform).sizeDelta = Vector2.one;
            tree.GetComponent<BoxCollider2D>().isTrigger = true;
            var crown = MapPiece("Crown", tree.transform, Vector2.zero, typeof(SpriteRenderer), typeof(Tweenimator));
            crown.GetComponent<Tweenimator>().Set("targetRenderer", crown.GetComponent<SpriteRenderer>());
            var trunk = MapPiece("Trunk", tree.transform, Vector2.zero, typeof(SpriteRenderer));
            trunk.SetActive(false);
            tree.GetComponent<DestroyableTree>()
                .Set("tweenimator", crown.GetComponent<Tweenimator>())
                .Set("explosion", ProjectAsset<Tweenimation>("Tree Explosion", t => t.Set("frames", new[] { RunBlankSprite() }).Set("frameRate", 12f)))
                .Set("trunk", trunk)
                .Set("shadow", MapPiece("Shadow", tree.transform, Vector2.zero, typeof(SpriteRenderer)));
            tree.GetComponent<DestroyOnOverlap>().Set("raycastingLayer", (LayerMask)1).Set("toDestroy", tree);

            var wreck = MapPiece("Car Wreck", tile, new Vector2(6.5f, 5f), typeof(BoxCollider2D), typeof(DestroyableObject));
            wreck.GetComponent<BoxCollider2D>().isTrigger = true;
            var burnt = MapPiece("Burnt", wreck.transform, Vector2.zero, typeof(SpriteRenderer));
            burnt.SetActive(false);
            wreck.GetComponent<DestroyableObject>().Set("objectToShow", burnt).Set("objectToHide", MapPiece("Intact", wreck.transform, Vector2.zero, typeof(SpriteRenderer)));
        }

        // The ground, border and water art of the map's tiles.
        private static MapGenTileSet MapTileSet()
        {
            return ProjectAsset<MapGenTileSet>("mapset", set => set.Set("groundSprites", new[] { RunBlankSprite() }).Set("deathzoneSprite", RunBlankSprite()).Set("waterSprite", RunBlankSprite()));
        }

        // A car blocking the road: its wreck takes hits until it breaks, then the road opens and
        // the graph under it is updated.
        public static void MapCarBarricade(Transform tile, Vector2 position, int obstacles)
        {
            var barricade = MapPiece("Car Barricade", tile, position, typeof(BoxCollider2D));
            var bounds = barricade.GetComponent<BoxCollider2D>();
            bounds.size = new Vector2(3f, 3f);
            bounds.isTrigger = true;
            var obstacle = MapPiece("Obstacle", barricade.transform, Vector2.zero, typeof(BoxCollider2D));
            obstacle.layer = obstacles;
            var wreck = MapPiece("Wreck", barricade.transform, Vector2.zero, typeof(SpriteRenderer), typeof(DestroyableHouse));
            var broken = MapPiece("Broken", barricade.transform, Vector2.zero, typeof(SpriteRenderer));
            broken.SetActive(false);
            var car = barricade.AddComponent<CarBarricade>().Set("graphBounds", bounds).Set("obstacleHolder", obstacle.transform);
            var house = wreck.GetComponent<DestroyableHouse>().Set("intactObject", wreck).Set("destroyedObject", broken);
            house.onDestroyed.AddListener(car.RemoveBarricade);
            // Its wreck spills parts when it breaks.
            var spill = barricade.AddComponent<SpawnPrefabsInRadius>().Set("amount", 3).Set("prefab", LootPickups().Parts).Set("radius", 1.5f).Set("usePooled", true);
            house.onDestroyed.AddListener(spill.SpawnPrefabs);
        }

        private static T MapPoint<T>(string name, Transform parent, Vector2 position) where T : Component
        {
            return MapPiece(name, parent, position, typeof(T)).GetComponent<T>();
        }

        // A piece of a prefab, its components added once it is in the prefab.
        private static GameObject MapPiece(string name, Transform parent, Vector2 position, params System.Type[] components)
        {
            var piece = components.Contains(typeof(RectTransform)) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            piece.transform.SetParent(parent, false);
            piece.transform.localPosition = position;
            foreach (var component in components.Where(c => c != typeof(RectTransform)))
            {
                piece.AddComponent(component);
            }
            return piece;
        }

        // What populates the map: the house spawner and its loot, the survivor house, the hazards,
        // the billboards with their sign quests, the loot crates and the weather.
        private static void MapPopulation(int obstacles)
        {
            var crateTypes = LootCrateTypes(LootPickups());
            new GameObject("Lootable House Spawner").AddComponent<LootableHouseSpawner>()
                .Set("lootableHousePrefab", LootHousePrefab().gameObject)
                .Set("secretLootableHousePrefab", MapSecretHouse())
                .Set("secretCrateSpecification", crateTypes[4])
                .Set("worldCrateTypes", crateTypes)
                .Set("mask", (LayerMask)(1 << obstacles));

            var survivor = EngineLoop.NewPrefab("Rescued Survivor", typeof(SurvivorSpawnLoot));
            survivor.GetComponent<SurvivorSpawnLoot>()
                .Set("availableSkins", RunPersistency().Skins)
                .Set("possibleInitialWeaponProviders", new AbstractScriptableObjectList[] { RunDatabase<WeaponTypeList>(Pistol()) })
                .Set("weaponInventory", WeaponInventory());
            new GameObject("Survivor Loot Spawner").AddComponent<SurvivorLootSpawner>()
                .Set("foodItem", MapLoot("Food"))
                .Set("survivorForLootLevels", MapLootNiveus.Select((level, i) => new SurvivorForLootLevel
                {
                    lootLevel = level,
                    availableSkins = RunPersistency().Skins,
                    SurvivorPrefab = survivor,
                    numberOfFood = 2 + i
                }).ToArray());

            new GameObject("Hazard Manager").AddComponent<HazardManager>();
            RunPoint("Survivor Spawn Event Location", null, new Vector3(3f, 20f, 0f)).gameObject.AddComponent<SurvivorSpawnEventLocation>();
            new GameObject("Billboard Spawner").AddComponent<BillBoardSpawner>()
                .Set("lootableSigns", new[] { MapLootable<LootableSign>("Billboard", 2f) })
                .Set("rayCheckMask", (LayerMask)(1 << obstacles))
                .Set("spawnChance", 0.5f);
            new GameObject("Loot Crate Spawner").AddComponent<LootCrateSpawner>()
                .Set("cratePrefab", LootCratePrefab())
                .Set("worldCrateTypes", crateTypes);
            MapWeather();
        }

        private static T MapLootable<T>(string name, float timeNeeded) where T : ProgressLootable
        {
            var lootable = EngineLoop.NewPrefab(name, typeof(SpriteRenderer), typeof(BoxCollider2D));
            return lootable.AddComponent<T>().Set("timeNeeded", timeNeeded).Set("containedPrefabs", new GameObject[0]);
        }

        // The boarded-up house: a few hits throw off the boards over its door and open the house
        // behind them.
        private static GameObject MapSecretHouse()
        {
            var root = EngineLoop.NewPrefab("Secret House");
            var door = MapPiece("door", root.transform, new Vector2(0f, -0.2f), typeof(SpriteRenderer));
            var house = LootHousePrefab(root.transform).gameObject;
            house.SetActive(false);
            var boards = new[] { "Board 1", "Board 2" }.Select(n => MapPiece(n, door.transform, Vector2.zero, typeof(SpriteRenderer), typeof(Evrivik.PerspectiveSortOrder))).ToArray();
            var secret = root.AddComponent<SecretLootable>()
                .Set("neededHits", boards.Length)
                .Set("doorBoards", door)
                .Set("blockingboards", boards)
                .Set("impactSound", MapSound("Board Hit"))
                .Set("secretFound", MapSound("Secret Found"))
                .Set("lootableHouse", house)
                .Set("onCompletelyDamaged", new UnityEngine.Events.UnityEvent());
            UnityEditor.Events.UnityEventTools.AddBoolPersistentListener(secret.onCompletelyDamaged, house.SetActive, true);
            return root;
        }

        // A currency pickup (food, parts or tools): the looting part's.
        private static GameObject MapLoot(string currency)
        {
            var pickups = LootPickups();
            return currency == "Food" ? pickups.Food : currency == "Parts" ? pickups.Parts : pickups.Tools;
        }

        // The poison sprinkler: it sprays for a few seconds and pauses, hurting whatever stands in
        // its cloud while it sprays.
        private static GameObject MapHazardPrefab()
        {
            var sprinkler = EngineLoop.NewPrefab("Poison Sprinkler", typeof(SpriteRenderer), typeof(AudioSource));
            var cloud = MapPiece("Poison Cloud", sprinkler.transform, Vector2.zero);
            cloud.SetActive(false);
            var area = MapPiece("Damage Area", sprinkler.transform, Vector2.zero);
            sprinkler.AddComponent<PoisonSprinklerHazard>()
                .Set("activeTime", 3f)
                .Set("cooldownTime", 3f)
                .Set("audioSource", sprinkler.GetComponent<AudioSource>())
                .Set("particleEffect", cloud)
                .Set("damageArea", area.AddComponent<ApplyDamageWhileActive>().Set("damagePerSecond", 10f).Set("effectInterval", 0.5f).Set("effectRadius", 1.5f).Set("effectLayerMask", (LayerMask)(1 << SquadLayer())));
            return sprinkler;
        }

        // Rain or a thunderstorm may start with a wave and stop with a later one; in the holiday
        // season it may snow.
        private static void MapWeather()
        {
            var weather = new GameObject("Weather");
            var rain = MapPiece("Rain", weather.transform, Vector2.zero, typeof(ParticleSystem));
            var storm = MapPiece("Thunderstorm", weather.transform, Vector2.zero, typeof(SpriteRenderer), typeof(Gewitter));
            storm.GetComponent<Gewitter>().Set("minTime", 4f).Set("maxTime", 10f).Set("flashFadeSpeed", 2f).Set("thunderSound", MapSound("Thunder"));
            var snow = MapPiece("Snow", weather.transform, Vector2.zero, typeof(ParticleSystem));
            foreach (var sky in new[] { rain, storm, snow })
            {
                sky.SetActive(false);
            }
            weather.AddComponent<WeatherManager>()
                .Set("weatherObjects", new[] { new WeatherManager.WeatherObject { WeatherGOs = new[] { rain } }, new WeatherManager.WeatherObject { WeatherGOs = new[] { rain, storm } } })
                .Set("chanceForWeather", 0.3f)
                .Set("chanceForWeatherStop", 0.5f)
                .Set("christmas", Christmas())
                .Set("snowObjects", new WeatherManager.WeatherObject { WeatherGOs = new[] { snow } })
                .Set("chanceForSnow", 0.3f);
        }

        private static VariableSound MapSound(string name)
        {
            var sound = ScriptableObject.CreateInstance<VariableSound>().Set("sourceClips", new[] { AudioClip.Create(name, 1f) });
            sound.name = name;
            return sound;
        }

        // The holiday season: from the 20th of December for 20 days.
        public static HolidayObject Christmas()
        {
            return ProjectAsset<HolidayObject>("Christmas", h => h.Set("startDay", 20).Set("startMonth", 12).Set("durationInDays", 20));
        }

        // The holiday specials: in the season gifts lie on every map, each bursting into food.
        private static void MapHoliday()
        {
            var specials = new GameObject("Holiday Specials");
            var christmas = MapPiece("Christmas", specials.transform, Vector2.zero);
            christmas.SetActive(false);
            var gift = EngineLoop.NewPrefab("Christmas Gift", typeof(SpriteRenderer), typeof(CircleCollider2D));
            gift.AddComponent<ChristmasGift>().Set("possibleContent", new[] { new LootContent { loot = MapLoot("Food"), amount = 3 } });
            christmas.AddComponent<GiftSpawner>()
                .Set("lootManager", new GameObject("Map Loot Distribution").AddComponent<MapLootDistributionManager>())
                .Set("amount", 3)
                .Set("possibleGifts", new AbstractCurrencyLoot[] { gift.GetComponent<ChristmasGift>() });
            // In the season a Christmas tree stands in the base.
            var tree = MapPiece("Christmas Tree", null, new Vector2(-3f, 23f), typeof(SpriteRenderer));
            tree.SetActive(false);
            var holiday = specials.AddComponent<GenericHolidayEvent>().Set("holiday", Christmas()).Set("onHolidayValid", new UnityEngine.Events.UnityEvent());
            UnityEditor.Events.UnityEventTools.AddBoolPersistentListener(holiday.onHolidayValid, tree.SetActive, true);
            specials.AddComponent<HolidaySpecialManager>().Set("holidaySpecifications", new[]
            {
                new HolidaySpec { holiday = Christmas(), objectsToActivateOnSpecial = new[] { christmas } }
            });
        }

        // The missions the map offers from the second day on: the rescue of a survivor waiting in a
        // house, which the billboards' sign quests also offer, and the air drop of a loot crate.
        private static void MapMissions()
        {
            var missions = (MissionSelectionManager)Fields.Get(RAGameManager.FindInstance(), "missionManager");
            var expedition = missions.DefaultMissionGenerators[0];
            var rescue = MapMission(expedition, "rescue", ScriptableObject.CreateInstance<RescueMissionAdjuster>());
            var scavenge = ScriptableObject.CreateInstance<ScavenegeMissionAdjuster>().Set("minSpawnAdjustFactor", 1.5f).Set("maxSpawnAdjustFactor", 2f);
            missions.Set("regularMissionGenerators", new[] { rescue, MapMission(expedition, "airdrop", ScriptableObject.CreateInstance<AirdropMissionAdjuster>()), MapMission(expedition, "scavenge", scavenge) });
            var survivor = ((SurvivorForLootLevel[])Fields.Get(Object.FindObjectOfType<SurvivorLootSpawner>(), "survivorForLootLevels"))[0].SurvivorPrefab;
            foreach (var finder in missions.EventMissionGenerators.OfType<FindSurvivorGenerator>())
            {
                finder.Set("survivorPrefab", survivor);
            }
            foreach (var sign in (LootableSign[])Fields.Get(Object.FindObjectOfType<BillBoardSpawner>(), "lootableSigns"))
            {
                sign.ExtraMission = rescue;
            }
        }

        private static MapMissionGenerator MapMission(MapMissionGenerator expedition, string id, AbstractMissionAdjuster adjuster)
        {
            var mission = Object.Instantiate(expedition)
                .Set("missionId", id)
                .Set("nameKey", "mission/" + id + "_title")
                .Set("beforeStartModifier", adjuster)
                .Set("dayAvailableFrom", 1);
            mission.name = id;
            return mission;
        }

        // The map in the log once the truck is on it: its size and seed, and what populates it.
        private static void MapLog()
        {
            var generator = Object.FindObjectOfType<global::TileMapGenerator>();
            var weather = Object.FindObjectOfType<WeatherManager>();
            Object.FindObjectOfType<SurvivorTruck>().OnAppearedOnMap += position =>
            {
                var tiles = generator.PlayableTiles.Select(t => t.Representation.name.Replace("(Clone)", "")).ToList();
                var houses = Object.FindObjectsOfType<LootableHouse>().Where(h => h.GetComponentInParent<DestroyIfNotFrontFacing>() != null).ToList();
                Debug.Log($"Map of {generator.gridSize.x}x{generator.gridSize.y} tiles from seed {MapGeneratorRandomInstance.CurrentSeed}: "
                    + $"{tiles.Count(t => t.StartsWith("Road"))} roads, {tiles.Count(t => t.StartsWith("Dead End"))} dead ends, {tiles.Count(t => t == "House Block")} house blocks, "
                    + $"{Object.FindObjectsOfType<SpecialBuilding>().Length} special buildings; {houses.Count} lootable houses"
                    + $"{(Object.FindObjectsOfType<SurvivorHouseLootRepresentation>().Any(s => ((GameObject)Fields.Get(s, "characterContainer")).activeSelf) ? ", a survivor waits in one" : "")}, "
                    + $"{Object.FindObjectsOfType<PoisonSprinklerHazard>().Length} hazards, {Object.FindObjectsOfType<LootableSign>().Length} billboards, "
                    + $"{Object.FindObjectsOfType<LootableCrate>().Length} loot crates, {Object.FindObjectsOfType<ChristmasGift>().Length} gifts, weather: {(weather.HasWeather ? "yes" : "none")}");
            };
        }
    }
}
