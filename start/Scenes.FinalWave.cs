/*
 * Builds the endgame content of the Game scene: the factory escape mission, the map piece holder
 * in the base, and the rocket workshop with its rocket-part mission. GameFinalWave builds room
 * tiles with FactoryRoom, which adds spawner, alarm and locked door and then runs a content
 * callback. It wraps each tile in an event with FactoryEvent and hands the events to a
 * FinalWaveController, whose zombie spawner references are filled in only after the scene has
 * loaded. One walker progression and one key prefab are shared by every standard room. FactoryPart
 * is the common builder for positioned child objects with a sprite renderer.
 */
using System.Collections.Generic;
using System.Linq;
using MapGeneration;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The endgame: with every map piece the final mission is offered; it builds the factory from
        // its room tiles (an entrance, shuffled standard rooms, a final room), each room's event
        // earns the key of its door, and the final door is the escape. The map piece holder in the
        // base, and the rocket workshop room whose finished rocket is launched as the other way out.
        static partial void GameFinalWave(GameObject camera, RectTransform canvas)
        {
            // The map pieces asset is shared across runs, so its sprites are filled only when it
            // has none yet; a later call leaves existing sprites alone. It gets one sprite more
            // than the pieces needed, so 3 needed pieces give 4 sprites.
            var pieces = ProjectAsset<MapPieceManager>("Map Pieces");
            if (pieces.PieceRepresentations.Length == 0)
            {
                pieces.Set("pieceRepresentations", Enumerable.Range(0, pieces.PiecesNeeded + 1).Select(i => RunBlankSprite()).ToArray());
            }
            // A single progression stage holding only the walker at weight 1; every room's spawner
            // and the packing line event reuse this one instance.
            var walker = Zombie("walker");
            var zombies = ScriptableObject.CreateInstance<ZombieProgressions>();
            zombies.ProgressionDefinition = new[] { ZombieStage(0, new ZombieSpawn { ZombieType = walker, SpawnWeight = 1 }) };
            // One key prefab shared by the entrance and all standard rooms; each event drops it so
            // the room's door can be opened.
            var key = EngineLoop.NewPrefab("Factory Key", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(LootableFactoryKey));

            // The same kills instance goes into the packing line's objective list and its
            // killObjective field, so progress counted by the event shows in the listed objective.
            var kills = FactoryObjective<FactoryKillObjective>("factory_kills");
            // The cars objective is shared too: the storage's car markers target it and it is
            // listed in the storage event's objectives.
            var cars = FactoryLootObjective<LootableCarDefiner>("factory_cars", 0);
            // The machine hall's lootable machine sits at (3, 5) in the room and is linked to that
            // room's own production line; its opened sprite is a blank placeholder sprite.
            var machineHall = FactoryRoom("Machine Hall", zombies, true, room =>
                FactoryMachine<GenericLootableMachine>(room, new Vector3(3f, 5f, 0f), FactoryChain(room)).Set("openedSprite", RunBlankSprite()));
            var packingLine = FactoryRoom("Packing Line", zombies, true, room => FactoryChain(room));
            // The shutdown console gets a null chain because FactoryMachine reads the chain only
            // for GenericLootableMachine; its production line and the shared key are set
            // afterwards through machines and containedPrefabs.
            var pressRoom = FactoryRoom("Press Room", zombies, true, room => FactoryMachine<FactoryMachineShutdown>(room, new Vector3(7f, 5f, 0f), null)
                .Set("machines", new[] { FactoryChain(room) })
                .Set("containedPrefabs", new[] { key }));
            // The boss its machine brings drops the boss key too, so that the last boss killed leaves it.
            var bossKey = FactoryBossKey();
            // The drop manager hangs under the press room's tile prefab, so it exists only where
            // that room is placed. It always drops (chance 1), and the walker's first leveled
            // prefab, "crate_zombie" and "nuke_zombie" are excluded, so only other zombies, such
            // as the boss the stop_machine event brings, leave the key.
            RunPoint("Boss Key Drop", pressRoom.SubTiles[0].tilePrefab.transform, Vector3.zero).gameObject.AddComponent<ZombieDropOnDeathManager>()
                .Set("prefab", bossKey).Set("dropChance", 1f).Set("probabilityString", "factory_boss_key")
                .Set("excludeNames", new[] { walker.LeveledPrefabs[0].name, "crate_zombie", "nuke_zombie" });
            // Four candidate rooms; the controller is told to use standardRoomsAmount (2) of them
            // between the entrance and the final room.
            var standardRooms = new AbstractFactoryEventRoom[]
            {
                FactoryEvent<LootAllLotables>("loot_machines", machineHall, key, FactoryObjective<PickUpTheKeyObjective>("factory_key"),
                    FactoryLootObjective<MachineDefiner>("factory_machines", 1)),
                FactoryEvent<LastZombieHasTheKeyEvent>("last_zombie", packingLine, key, kills)
                    .Set("zombieProgression", zombies).Set("amount", 3).Set("killObjective", kills),
                FactoryEvent<StopTheMachineEvent>("stop_machine", pressRoom, key, FactoryObjective<StopMachineObjective>("factory_machine"),
                    FactoryLootObjective<GenericDefiner>("factory_console", 1, d => d.Set("typeName", "FactoryMachineShutdown")))
                    .Set("initialZombieAmount", 2).Set("sightRange", 6).Set("bossEvent", ZombieBoss()),
                // The storage's zombies come from its own spawner; its key is in one of its cars.
                FactoryEvent<FactoryEventRoomNormalSpawns>("storage", FactoryRoom("Storage", zombies, true, room => FactoryStorage(room.transform, cars, key)), key,
                    cars, FactoryLootObjective<VendingMachineDefiner>("factory_vending", 1))
                    .Set("initialZombieAmount", 2).Set("sightRange", 6)
            };
            // The last room drops the boss key instead of the shared key, and the zombie to kill
            // is the walker's first leveled prefab.
            var finalRoom = FactoryEvent<KillSpecificZombie>("foreman", FactoryRoom("Loading Bay", zombies, true, null), bossKey, FactoryObjective<PickUpTheKeyObjective>("factory_key"))
                .Set("enemy", walker.LeveledPrefabs[0].gameObject).Set("initialZombieAmount", 2).Set("sightRange", 6);
            // The entrance is the only room built with below false, so its tile has only the Up
            // road connection. Its escape point sits at (5, 1), near the bottom edge of the tile.
            var entrance = FactoryEvent<NothingFactoryEvent>("entrance", FactoryRoom("Entrance", zombies, false, room =>
                RunPoint("Escape Point", room.transform, new Vector3(5f, 1f, 0f)).gameObject.AddComponent<FactoryEscapePoint>()), key);

            // The 10 by 10 tile size matches the room layout, which spans y 0 to 10: Room Top at
            // 10, the door lock at 9.5, and the next room spot at 11.5, already inside the tile
            // above.
            var setting = ScriptableObject.CreateInstance<TileMapGenSetting>();
            setting.name = "Factory";
            setting.TileSize = new Vector2(10f, 10f);

            var go = new GameObject("Final Wave");
            // A map one tile wide starting at row 0 stacks the rooms in a single column, joined
            // only by their Up and Down connections.
            var finalWave = go.AddComponent<FinalWaveController>()
                .Set("mapPieceManager", pieces)
                .Set("mapGenSetting", setting)
                .Set("mapWidth", 1)
                .Set("startingYPos", 0)
                .Set("standardRoomsAmount", 2)
                .Set("startingEvent", entrance)
                .Set("standardEventRooms", standardRooms)
                .Set("finalEventRooms", new AbstractFactoryEventRoom[] { finalRoom })
                .Set("nightAnimator", go.AddComponent<Animator>());
            // The win trigger is wired to this controller, so it depends on the controller being
            // created first.
            go.AddComponent<GameWinTrigger>().Set("finalWaveController", finalWave);
            // The map's own zombie spawners, from the zombies' part, which the final wave quiets.
            RunOnLoaded(() =>
            {
                // GameObject.Find works only once the map's spawners exist, hence the deferred
                // call. The named objects must be present then, or GetComponent on the null result
                // throws.
                var normal = GameObject.Find("Normal Zombie Spawner");
                finalWave.Set("normalSpawner", normal.GetComponent<ProgressBasedZombieSpawner>())
                    .Set("specialSpawner", GameObject.Find("Special Zombie Spawner").GetComponent<ProgressBasedZombieSpawner>())
                    .Set("initialSpawner", normal.GetComponent<InitialZombieSpawner>());
            });

            // The holder stands at (3, 23), next to the rocket workshop at (6, 22) in the base.
            var holder = new GameObject("Map Piece Holder", typeof(SpriteRenderer));
            holder.transform.position = new Vector3(3f, 23f, 0f);
            // One child part per needed piece, plus a separate complete-map part, all at the
            // holder's origin.
            Wired(holder, () => holder.AddComponent<MapPieceHolder>()
                .Set("mapPieceManager", pieces)
                .Set("pieces", Enumerable.Range(0, pieces.PiecesNeeded).Select(i => FactoryPart("Piece " + i, holder.transform, Vector3.zero)).ToArray())
                .Set("completeRepresentation", FactoryPart("Complete Map", holder.transform, Vector3.zero)));

            // The workshop room reads the same "Rocket" asset that is loaded next.
            RocketWorkshopRoom();
            var rocket = ProjectAsset<RocketManager>("Rocket");
            // The rocket part event is attached to the shared asset only once; when it already has
            // one, neededStage is not set again either.
            if (rocket.RocketPartEvent == null)
            {
                // neededStage 3 matches the workshop's four stage sprites, indices 0 to 3.
                rocket.Set("neededStage", 3).RocketPartEvent = RocketPartEvent(rocket);
            }
        }

        // The event a rocket-part mission carries: it adds a scrapyard to the map, whose search
        // turns up a rocket part that raises the rocket's stage.
        private static AddFirstPassTileEvent RocketPartEvent(RocketManager rocket)
        {
            // The obstacle layer is shared by the tile and the house on it.
            var obstacles = MapObstacleLayer();
            var tile = MapTile("Scrapyard Block", obstacles);
            var part = LootPickup<RewardWorldspaceLoot>("Rocket Part");
            // The reward grants one rocket part to this rocket manager; the icon image lives under
            // the pickup.
            part.Set("iconImage", UI("Icon", part.transform, Vector2.one).gameObject.AddComponent<Image>())
                .Set("reward", new RewardDefinition { RewardType = ScriptableObject.CreateInstance<RocketPartRewardType>().Set("rocketManager", rocket), Arguments = new RewardArguments { Amount = 1 } });
            // The scrapyard house holds the rocket part as its only loot.
            MapBlockHouse(tile.transform, "Scrapyard", obstacles).ContainedPrefabs = new[] { part.gameObject };
            var scrapyard = ScriptableObject.CreateInstance<FirstPassTile>();
            scrapyard.name = tile.name;
            // The tile cluster holds a single sub-tile at the default position in the tile.
            scrapyard.SubTiles.Add(new FirstPassTile.SubTile { tilePrefab = tile.GetComponent<TilePrefab>() });
            // The mission id "rocket_part" is used as the event's name.
            return MissionEvent<AddFirstPassTileEvent>("rocket_part").Set("tile", scrapyard);
        }

        // A map piece a building holds: picked up, it adds to the run's pieces.
        private static GameObject MapPiecePrefab()
        {
            // The pickup's own sprite renderer doubles as its map piece renderer, and it reports
            // to the same "Map Pieces" asset as the holder and the final wave.
            var piece = LootPickup<LootableMapPiece>("Map Piece");
            return piece.Set("mapPieceManager", ProjectAsset<MapPieceManager>("Map Pieces"))
                .Set("mapPieceRenderer", piece.GetComponent<SpriteRenderer>())
                .Set("allMapPiecesFoundSound", MapSound("All Map Pieces Found")).gameObject;
        }

        // The final mission and the rocket launch, dealt by the mission asset once the pieces are
        // found or the rocket is finished.
        private static FinalWaveMissionGenerator FinalWaveMissions()
        {
            // Both generators become available from wave 3 and use a blank placeholder picture.
            return ScriptableObject.CreateInstance<FinalWaveMissionGenerator>().Set("missionId", "final_wave").Set("minAvailableWave", 3).Set("picture", RunBlankSprite());
        }

        private static RocketMissionGenerator RocketMissions()
        {
            return ScriptableObject.CreateInstance<RocketMissionGenerator>().Set("missionId", "rocket").Set("minAvailableWave", 3).Set("picture", RunBlankSprite());
        }

        // The rocket workshop: a base room; once built, the rocket is built in stages, and a
        // finished rocket takes the squad away.
        private static void RocketWorkshopRoom()
        {
            // The room list is read from RoomSave's itemTypeList field; the workshop is placed at
            // (6, 22), and its contents are built in the callback.
            BaseRoom((RoomList)Fields.Get(RoomSave(), "itemTypeList"), "rocket_workshop", new Vector3(6f, 22f, 0f), room =>
            {
                // Ladder and flames are children of the rocket, so they move with it when it is
                // tweened or shaken.
                var rocket = FactoryPart("Rocket", room.transform, Vector3.zero);
                var ladder = FactoryPart("Ladder", rocket.transform, Vector3.zero);
                var flames = FactoryPart("Flames", rocket.transform, Vector3.zero);
                // Flames stay hidden until takeoff switches them on, and the same ladder object is
                // both hidden at takeoff and used as the final-state ladder.
                flames.SetActive(false);
                // The focus point sits 5 units above the rocket's origin and has its own animator.
                var focus = FactoryPart("Rocket Focus", rocket.transform, new Vector3(0f, 5f, 0f));
                focus.AddComponent<RocketWorldFocusPoint>().Set("animator", focus.AddComponent<Animator>());
                room.AddComponent<RocketWorkshop>()
                    .Set("rocketManager", ProjectAsset<RocketManager>("Rocket"))
                    .Set("rocketSprite", rocket.GetComponent<SpriteRenderer>())
                    .Set("stages", Enumerable.Range(0, 4).Select(i => RunBlankSprite()).ToArray())
                    .Set("hammerAnimator", room.AddComponent<Animator>())
                    .Set("shakeTransform", rocket.transform)
                    .Set("activateOnTakeoff", flames)
                    .Set("deactivateOnTakeoff", ladder)
                    .Set("finalStateLadder", ladder)
                    .Set("animator", rocket.AddComponent<Animator>())
                    .Set("tweenTransform", rocket.transform)
                    .Set("sound", Sound("Rocket Engine"));
            });
        }

        // A room event with its tile, objectives and title; the key it drops opens the room's door.
        private static T FactoryEvent<T>(string id, FirstPassTile tile, GameObject key, params AbstractObjectiveDefinition[] objectives) where T : AbstractFactoryEventRoom
        {
            // The door objective is always appended last, so every room ends with opening its
            // door. For example, last_zombie gets [factory_kills, factory_door] and the title key
            // "factory/last_zombie". The alarm starts after 30 seconds.
            var roomEvent = ScriptableObject.CreateInstance<T>()
                .Set("tile", tile)
                .Set("objectives", ScriptableObject.CreateInstance<ObjectiveList>().Set("objectives", objectives.Append(FactoryObjective<LootFactoryDoorObjective>("factory_door")).ToArray()))
                .Set("missionTitleKey", "factory/" + id)
                .Set("keyPrefab", key)
                .Set("timeUntilAlarm", 30f);
            // The asset's name is set to the id, such as "storage".
            roomEvent.name = id;
            return roomEvent;
        }

        private static T FactoryObjective<T>(string id) where T : AbstractObjectiveDefinition
        {
            // Builds the description key from the id: "factory_key" gives
            // "objectives/factory_key". Each call makes a new instance, so the two "factory_key"
            // objectives above are separate assets.
            var objective = ScriptableObject.CreateInstance<T>().Set("id", id).Set("descriptionKey", "objectives/" + id);
            objective.name = id;
            return objective;
        }

        // A room tile of the factory, one cell high: its roof, light, alarm, zombie spawner with its
        // lurking spots, the locked door out at the top with the spot it leads to, and what the
        // room holds.
        private static FirstPassTile FactoryRoom(string name, ZombieProgressions zombies, bool below, System.Action<GameObject> content)
        {
            // Each room tile is a new prefab carrying both the tile component and the room
            // component.
            var go = EngineLoop.NewPrefab(name, typeof(TilePrefab), typeof(FactoryRoom));
            var tile = go.GetComponent<TilePrefab>();
            // The Down connection is kept only when below is true. With below false only Up
            // remains, as for the entrance.
            tile.Connections = new[] { Direction.Up, Direction.Down }.Where(d => d == Direction.Up || below)
                .Select(d => new ConnectionSpecification(ConnectionType.Road, d)).ToList();
            // An empty joiner list, so the tile declares no joiners of its own.
            tile.joiners = new List<TileJoiner>();
            // The roof covers the room's centre at (5, 5) and fades through its own renderer.
            var roof = FactoryPart("Roof", go.transform, new Vector3(5f, 5f, 0f));
            roof.AddComponent<FactoryRoof>().Set("renderers", new[] { roof.GetComponent<SpriteRenderer>() });
            // The front wall fades while the camera looks into the room.
            go.AddComponent<FactoryCameraTransition>().Set("segments", new[]
            {
                new FactoryCameraTransition.TransitionSegment
                {
                    // The camera thresholds run from y 0 to 10, the full height of the tile.
                    renderers = new[] { FactoryPart("Front Wall", go.transform, new Vector3(5f, 0.5f, 0f)).GetComponent<SpriteRenderer>() },
                    renderersWhenBelowCamera = new[] { FactoryPart("Wall Shadow", go.transform, new Vector3(5f, 0f, 0f)).GetComponent<SpriteRenderer>() },
                    bottomThreshholdTransform = RunPoint("Room Bottom", go.transform, new Vector3(5f, 0f, 0f)),
                    topThreshholdTransform = RunPoint("Room Top", go.transform, new Vector3(5f, 10f, 0f))
                }
            });
            FactoryPart("Light", go.transform, new Vector3(5f, 5f, 0f)).AddComponent<Light2D>();

            // The spawner's amount is 1, so its enemy cap is 4. Its two spawn points lie near the
            // top of the room, at x 2 and x 8.
            var spawner = FactorySpawner(go.transform, zombies, 1);
            spawner.SpawnPoints = new[] { RunPoint("Spawn A", go.transform, new Vector3(2f, 8f, 0f)), RunPoint("Spawn B", go.transform, new Vector3(8f, 8f, 0f)) };
            // The lurking spawner reuses the room spawner, and the lurking spot at (5, 7) spreads
            // zombies within a radius of 1.
            spawner.gameObject.AddComponent<InitialLurkingZombieSpawner>().Set("spawner", spawner);
            RunPoint("Lurking Spot", go.transform, new Vector3(5f, 7f, 0f)).gameObject.AddComponent<InitialLurkingZombieSpawnpoint>().Set("spawnRadius", 1f);

            var alarm = FactoryPart("Alarm", go.transform, new Vector3(1f, 9f, 0f));
            var light = FactoryPart("Alarm Light", alarm.transform, Vector3.zero);
            light.SetActive(false);
            // The alarm ticks every 10 seconds with an empty spawner list, and its light child
            // stays hidden until the alarm turns it on.
            alarm.AddComponent<FactoryAlarmSystem>()
                .Set("alarmRepresentation", light.GetComponent<SpriteRenderer>())
                .Set("alarmTickIntervall", 10f)
                .Set("spawners", new ProgressBasedZombieSpawner[0])
                .Set("alarmAudio", alarm.AddComponent<AudioSource>());

            // The door's progress lootable is placed on the lock itself. It sends the squad to (5,
            // 11.5), 1.5 units past the tile's top edge, which is in the room above.
            var doorLock = FactoryPart("Door Lock", go.transform, new Vector3(5f, 9.5f, 0f));
            var door = FactoryMachine<FactoryDoor>(doorLock, Vector3.zero, null)
                .Set("nextRoomSpawnPoint", RunPoint("Next Room", go.transform, new Vector3(5f, 11.5f, 0f)));
            doorLock.AddComponent<FactoryDoorLock>()
                .Set("lockedRepresentation", FactoryPart("Locked", doorLock.transform, Vector3.zero))
                .Set("unlockedRepresentation", FactoryPart("Unlocked", doorLock.transform, Vector3.zero));
            // Room content is built last, so callbacks can add to a tile that already has its
            // spawner, alarm and door. A null callback, as for the loading bay, leaves the room
            // without content.
            content?.Invoke(go);

            // The room is wrapped as a one-tile cluster at position zero, named after the room.
            var cluster = ScriptableObject.CreateInstance<FirstPassTile>();
            cluster.name = name;
            cluster.SubTiles.Add(new FirstPassTile.SubTile { posInTile = Vector2.zero, tilePrefab = tile });
            return cluster;
        }

        // Something the squad works on over time (door, machine, console), found by a click.
        private static T FactoryMachine<T>(GameObject parent, Vector3 position, FactoryChainGenerator machine) where T : ProgressLootable
        {
            // Every machine is a sprite object with a 1 by 1 click collider, takes 2 seconds to
            // work through, and starts with no contents.
            var go = FactoryPart(typeof(T).Name, parent.transform, position);
            go.AddComponent<BoxCollider2D>().size = Vector2.one;
            var lootable = go.AddComponent<T>().Set("containedPrefabs", new GameObject[0]).Set("timeNeeded", 2f);
            // Only a GenericLootableMachine uses the chain and sprite, so the other types may be
            // given a null chain.
            if (lootable is GenericLootableMachine)
            {
                lootable.Set("machine", machine.transform).Set("mySpriteRenderer", go.GetComponent<SpriteRenderer>());
            }
            return lootable;
        }

        // A production line: two stations with free connections for ingredient feeders, the
        // belt pieces by direction, and the items the line makes.
        private static FactoryChainGenerator FactoryChain(GameObject room)
        {
            // The production line sits at (5, 4) inside the room.
            var line = FactoryPart("Production Line", room.transform, new Vector3(5f, 4f, 0f));
            // Three base ingredients, one item prefab per type, named after the type.
            var items = new[] { FactoryItemType.Cow, FactoryItemType.Slime, FactoryItemType.Potato }.Select(t => FactoryItem(t.ToString(), t)).ToList();
            // Two stations, at x -2 and x 2 on the line, both facing right. Each has a combiner
            // and two free connections, one above and one below.
            var points = new[] { -2f, 2f }.Select(x =>
            {
                var point = FactoryPart("Station", line.transform, new Vector3(x, 0f, 0f));
                FactoryPart("Combiner", point.transform, Vector3.zero).AddComponent<FactoryItemCombiner>();
                return new FactoryChainGenerator.FactoryCentralPoint
                {
                    transform = point.transform,
                    direction = Direction.Right,
                    connections = new[] { Direction.Up, Direction.Down }.Select(d => new FactoryChainGenerator.FactoryConnection
                    {
                        transform = RunPoint("Connection " + d, point.transform, point.transform.position + (d == Direction.Up ? Vector3.up : Vector3.down)),
                        direction = d
                    }).ToList()
                };
            }).ToList();
            // The feeder, exit and four belt prefabs (up, down, left, right) are new for each
            // chain.
            var spawner = EngineLoop.NewPrefab("Item Feeder", typeof(SpriteRenderer), typeof(FactoryItemSpawner)).GetComponent<FactoryItemSpawner>();
            var exit = EngineLoop.NewPrefab("Item Exit", typeof(SpriteRenderer), typeof(FactoryItemExit)).GetComponent<FactoryItemExit>();
            var belts = new[] { "Up", "Down", "Left", "Right" }.Select(d => EngineLoop.NewPrefab("Belt " + d, typeof(SpriteRenderer), typeof(Animator), typeof(ConveyorBelt)).GetComponent<ConveyorBelt>()).ToList();
            return line.AddComponent<FactoryChainGenerator>()
                .Set("centralPoints", points)
                .Set("spawnerPrefab", spawner)
                .Set("Ingredients", items)
                .Set("comboIngredients", new List<FactoryItem> { FactoryItem("Burger", FactoryItemType.Cow, FactoryItemType.Slime), FactoryItem("Salad", FactoryItemType.Slime, FactoryItemType.Potato) })
                .Set("endPrefab", exit)
                .Set("possibleFinalItems", new List<FactoryItem> { FactoryItem("Packet", FactoryItemType.Packet) })
                .Set("beltPrefabs", belts)
                .Set("minIngredients", 3)
                .Set("maxIngredients", 3);
        }

        private static FactoryItem FactoryItem(string name, params FactoryItemType[] types)
        {
            // An item may carry several types; the combos are built by passing two.
            var item = EngineLoop.NewPrefab(name, typeof(SpriteRenderer), typeof(FactoryItem)).GetComponent<FactoryItem>();
            item.ItemTypes.AddRange(types);
            return item;
        }

        // A zombie spawner that rooms and events start themselves.
        private static ProgressBasedZombieSpawner FactorySpawner(Transform parent, ZombieProgressions zombies, int amount)
        {
            // The spawner does not start itself and begins with no spawn points; FactoryRoom fills
            // them in. Its enemy cap is four times its amount.
            return FactoryPart("Zombie Spawner", parent, new Vector3(5f, 8f, 0f)).AddComponent<ProgressBasedZombieSpawner>()
                .Set("amount", amount)
                .Set("maxEnemies", amount * 4)
                .Set("minSpawnFrequency", 6f)
                .Set("maxSpawnFrequency", 12f)
                .Set("spawnPoints", new Transform[0])
                .Set("zombieProgression", zombies)
                .Set("noAutoStart", true);
        }

        // What the storage holds: its cars, each counting toward the cars to search once it is
        // filled, the first with the door's key, and a vending machine.
        private static void FactoryStorage(Transform room, AbstractObjectiveDefinition cars, GameObject key)
        {
            // Two cars, at x 2 and x 8. Only the one with x below 5, the car at 2, gets the key;
            // the other is empty.
            foreach (var x in new[] { 2f, 8f })
            {
                var car = LootContainerPrefab(room).Set("containedPrefabs", x < 5f ? new[] { key } : new GameObject[0]);
                car.transform.localPosition = new Vector3(x, 3f, 0f);
                car.gameObject.AddComponent<DynamicCarMarker>().Set("targetObjective", cars);
            }
            // The vending machine stands between the cars, at (5, 2).
            VendingMachinePrefab(room).transform.localPosition = new Vector3(5f, 2f, 0f);
        }

        // An objective to search what its definer picks among the lootables in the room.
        private static AbstractObjectiveDefinition FactoryLootObjective<T>(string id, int quantity, System.Action<T> setup = null) where T : AbstractProgressLootableDefiner
        {
            // The setup callback runs on the definer before it is attached, as with the typeName
            // set for the console. The memory key is derived from the id, for example
            // "progressLootable_factory_cars".
            var definer = ScriptableObject.CreateInstance<T>();
            setup?.Invoke(definer);
            return FactoryObjective<LootProgressLootableObjective>(id).Set("definer", definer).Set("quantity", quantity).Set("memoryKey", "progressLootable_" + id);
        }

        // The last door's key: it shows only once no boss is left and no newer such key lies on
        // the map.
        private static GameObject FactoryBossKey()
        {
            // The visible part is a hidden child that BossKeyLoot controls; the root keeps the
            // collider and lootable key.
            var key = EngineLoop.NewPrefab("Boss Key", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(LootableFactoryKey));
            var shown = FactoryPart("Key", key.transform, Vector3.zero);
            shown.SetActive(false);
            key.AddComponent<BossKeyLoot>().Set("representation", shown);
            return key;
        }

        private static GameObject FactoryPart(string name, Transform parent, Vector3 localPosition)
        {
            // SetParent with false keeps the local values, so the position given is relative to
            // the parent.
            var go = new GameObject(name, typeof(SpriteRenderer));
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }
    }
}
