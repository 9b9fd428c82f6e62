/*
 * Checks map generation from start to finish. A mission's seed must rebuild the same layout, and
 * tile edges must match their neighbours. Border tiles must hold no playable pieces, and the
 * pathfinding grid must cover the map bounds so every house site can be reached from the survivor
 * spawn. Other tests check a forced tile, rescue houses, the airdrop crate and billboard sign, and
 * holiday gifts. Two helpers are shared: Regenerate waits for the coordinator's GenerateMap
 * callback and then steps one more frame. Layout turns the playable tiles into sorted "position:
 * prefab" strings so two maps compare by value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapGeneration;
using Pathfinding;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests : EngineTest
    {
        [Fact]
        public void AMissionsSeedGeneratesTheSameMapOfMatchingTilesAndTheGraphFollowsIt()
        {
            var game = WaveTests.StartWave();
            var generator = Find<global::TileMapGenerator>();
            var coordinator = Find<MapGenerationCoordinator>();
            var mission = (MapMission)game.MissionManager.SelectedMission;
            var map = Layout(generator);
            // Only playable tiles are listed, so the count is width times height of the size
            // vector: a 4 by 4 mission gives 16 entries.
            Assert.Equal(mission.MapSettings.sizeVector.x * mission.MapSettings.sizeVector.y, map.Count);
            // Splitting on ": " keeps the prefab name of each Layout entry. More than three
            // distinct names rules out a map of one or two repeated tiles.
            Assert.True(map.Select(t => t.Split(": ")[1]).Distinct().Count() > 3);
            // Block tiles that are not house blocks must number exactly one more than the
            // mission's required tiles.
            Assert.Equal(1 + mission.RequiredTiles.Count, map.Count(t => t.EndsWith(" Block") && !t.EndsWith("House Block")));
            Assert.All(UnityEngine.Object.FindObjectsOfType<SpecialBuilding>(), b => Assert.Contains(b.GetComponent<LootableHouse>().ContainedPrefabs, p => p.GetComponent<LootableMapPiece>() != null));
            foreach (var tile in generator.Tiles)
            {
                foreach (var edge in tile.Representation.Connections)
                {
                    // The neighbour is found by offsetting the position one step in the edge's
                    // direction. It is null past the map's edge.
                    var neighbour = generator.Tiles.FirstOrDefault(t => t.pos == tile.pos + edge.direction.GetVector());
                    // The neighbour's edge facing back must have the same connection type. With no
                    // neighbour, the ?? falls back to the tile's own type, so edges at the rim
                    // always pass.
                    Assert.Equal(edge.connectionType, neighbour?.Representation.Connections.Single(c => c.direction == edge.direction.FlipDirection()).connectionType ?? edge.connectionType);
                }
                var border = tile.Representation.GetComponent<BorderTileFlag>() != null;
                Assert.Equal(border, !generator.PlayableTiles.Contains(tile));
                var pieces = tile.Representation.GetComponentsInChildren<IPlayableMapRequired>().Length + tile.Representation.GetComponentsInChildren<BillBoardSpawnPoint>().Length;
                // Border tiles carry no required pieces or billboard spawn points. A playable tile
                // needs at least one of them unless it holds a special building.
                Assert.True(border ? pieces == 0 : pieces > 0 || tile.Representation.GetComponentInChildren<SpecialBuilding>() != null);
            }

            var grid = (GridGraph)AstarPath.active.graphs[0];
            // Grid width times node size must equal the bounds width. With a node size of 1, a
            // 40-unit wide map needs 40 nodes across.
            Assert.Equal(coordinator.MapBounds.size.x, grid.width * grid.nodeSize);
            Assert.Equal(coordinator.MapBounds.size.y, grid.depth * grid.nodeSize);
            Assert.Equal(coordinator.MapBounds.center, grid.center);
            // At least one unwalkable node shows the scan picked up obstacles rather than an empty
            // field.
            Assert.Contains(grid.nodes, n => !n.Walkable);
            // House sites under border tiles are left out; only the ones on playable tiles must be
            // reachable.
            var sites = UnityEngine.Object.FindObjectsOfType<DestroyIfNotFrontFacing>().Where(s => s.GetComponentInParent<BorderTileFlag>() == null).ToArray();
            Assert.NotEmpty(sites);
            Assert.All(sites, s => Assert.True(s.transform.IsReachableFrom(coordinator.SurvivorSpawnPoint.position)));

            // Rebuilding from the same mission must give an identical sorted layout.
            Regenerate(mission);
            Assert.Equal(map, Layout(generator));
            var settings = mission.MapSettings;
            // A seed one higher, sent in a new mission, must give a different layout.
            settings.seed++;
            Regenerate(new MapMission("", settings, null, null, "other", null, null));
            Assert.NotEqual(map, Layout(generator));
            // A fixed seed on a narrow 7 by 3 map repeats the reachability check on a different
            // shape.
            settings.seed = 390418566;
            settings.sizeVector = new Vector2Int(7, 3);
            Regenerate(new MapMission("", settings, null, null, "other", null, null));
            Assert.All(UnityEngine.Object.FindObjectsOfType<DestroyIfNotFrontFacing>().Where(s => s.GetComponentInParent<BorderTileFlag>() == null),
                s => Assert.True(s.transform.IsReachableFrom(coordinator.SurvivorSpawnPoint.position)));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AForcedTileIsPlacedAtItsOriginOnTheNextMapOnly()
        {
            Load("Game");
            var generator = Find<global::TileMapGenerator>();
            // The first possible tile of the first pass is used as the forced prefab.
            var special = generator.Settings.firstPasses[0].possibleTiles[0];
            var origin = new Vector2(1f, 1f);
            Find<AdjustMapToMission>().AddForcedTile(new MapGeneration.TileMapGenerator.ForcedTile { tilePrefab = special, origin = origin });

            Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 30f);
            // The expected entry is built the same way Layout formats its strings, so the forced
            // prefab must sit exactly at its origin.
            Assert.Contains($"{origin}: {special.name}", Layout(generator));
            // A second generation must not place the forced tile again, so the block count returns
            // to the required tiles plus one.
            Regenerate((IMapMission)RAGameManager.FindInstance().MissionManager.SelectedMission);
            Assert.Equal(1 + ((MapMission)RAGameManager.FindInstance().MissionManager.SelectedMission).RequiredTiles.Count, generator.PlayableTiles.Count(t => t.Representation.name.Contains(" Block") && !t.Representation.name.StartsWith("House Block")));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void HouseSitesBecomeLootableHousesAndARescuedSurvivorWaitsInOneOfThem()
        {
            Load("Game");
            var game = RAGameManager.FindInstance();
            game.WaveInfo.WaveNumber = 1;
            // The wave number is raised until the rescue mission is offered. The loop stops only
            // when it appears.
            while (!game.GetAvailableMissions().Any(m => m.MissionId == "rescue"))
            {
                game.WaveInfo.WaveNumber++;
            }
            var card = MissionTests.OpenMissionCards().First(c => c.Mission.MissionId == "rescue");
            var mission = (MapMission)card.Mission;
            // A fixed 4 by 4 size with normal loot and threat keeps the house and hazard counts
            // checked below within their ranges.
            mission.MapSettings = new MissionMapSettings { seed = mission.MapSettings.seed, sizeVector = new Vector2Int(4, 4), lootNiveu = MapLootNiveu.NORMAL, threatLevel = MapThreatLevel.NORMAL };
            Scenes.Click(card.MyButton);
            // The map is checked only after the truck has stopped, once the wave runs.
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning && !Find<SurvivorTruck>().IsDriving, 30f);

            // Only houses placed under a house site count.
            var houses = UnityEngine.Object.FindObjectsOfType<LootableHouse>().Where(h => h.GetComponentInParent<DestroyIfNotFrontFacing>() != null).ToArray();
            Assert.InRange(houses.Length, 1, 5);
            Assert.All(houses, h => Assert.NotEmpty(h.ContainedPrefabs));
            Assert.All(houses, h => Assert.NotNull(h.GetComponentInParent<CompositePrefab>().GetComponentInChildren<LootShine>()));
            // Exactly one survivor representation has its character container active; that is the
            // waiting survivor.
            var waiting = UnityEngine.Object.FindObjectsOfType<SurvivorHouseLootRepresentation>()
                .Single(s => ((GameObject)Fields.Get(s, "characterContainer")).activeSelf);
            var house = houses.Single(h => h.GetComponentInParent<CompositePrefab>() == waiting.GetComponentInParent<CompositePrefab>());
            // The survivor's house holds exactly four "Food Loot" prefabs.
            Assert.Equal(Enumerable.Repeat("Food Loot", 4), house.ContainedPrefabs.Select(p => p.name));
            // The house must lie more than 10 units from the survivor spawn.
            Assert.True(Vector2.Distance(house.Position, Find<MapGenerationCoordinator>().SurvivorSpawnPoint.position) > 10f);
            Assert.All(waiting.ZombieSpawnPoints, p => Assert.True(p.IsActive));
            Assert.InRange(UnityEngine.Object.FindObjectsOfType<PoisonSprinklerHazard>().Length, 3, 4);
            Assert.All(UnityEngine.Object.FindObjectsOfType<PoisonSprinklerHazard>(), h => Assert.NotNull(h.GetComponentInParent<HazardSpawnPoint>()));
            var weather = Find<WeatherManager>();
            // A sky child is active exactly when the manager reports weather.
            Assert.Equal(weather.HasWeather, weather.transform.Cast<Transform>().Any(sky => sky.gameObject.activeSelf));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AnAirdropBringsALootCrateAwayFromTheTruckAndABillboardMayOfferTheRescue()
        {
            Load("Game");
            var game = RAGameManager.FindInstance();
            game.WaveInfo.WaveNumber = 1;
            while (!game.GetAvailableMissions().Any(m => m.MissionId == "airdrop"))
            {
                game.WaveInfo.WaveNumber++;
            }
            var card = MissionTests.OpenMissionCards().First(c => c.Mission.MissionId == "airdrop");
            var mission = (MapMission)card.Mission;
            mission.MapSettings = new MissionMapSettings { seed = mission.MapSettings.seed, sizeVector = new Vector2Int(4, 4), lootNiveu = MapLootNiveu.NORMAL };
            Scenes.Click(card.MyButton);
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);

            // Assert.Single fails on zero or several crates.
            var crate = Assert.Single(UnityEngine.Object.FindObjectsOfType<LootableCrate>());
            // The crate lies more than 10 units from the spawn, where the truck arrives.
            Assert.True(Vector2.Distance(crate.transform.position, Find<MapGenerationCoordinator>().SurvivorSpawnPoint.position) > 10f);
            Assert.NotEmpty(crate.ContainedPrefabs);

            var settings = mission.MapSettings;
            // Maps are reseeded one step at a time until one has a sign. There is no limit other
            // than finding it.
            while (UnityEngine.Object.FindObjectOfType<LootableSign>() == null)
            {
                settings.seed++;
                Regenerate(new MapMission("", settings, null, null, "expedition", null, null));
            }
            var sign = UnityEngine.Object.FindObjectOfType<LootableSign>();
            Assert.Equal("rescue", sign.ExtraMission.MissionId);
            // The sign must stand on a billboard spawn point.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<BillBoardSpawnPoint>(), p => p.transform.position == sign.transform.position);
            // It must also lie at least 10 units below the map's top bound.
            Assert.True(sign.transform.position.y < Find<MapGenerationCoordinator>().MapBounds.max.y - 10f);
            Scenes.ClickLoot(sign.transform.position);
            // Waiting for the looter to be released as well as the looted flag makes sure the
            // looting has fully finished.
            EngineLoop.RunUntil(() => sign.WasLootet && sign.CurrentLooter == null, 60f);
            Assert.Equal("rescue", Find<ExtraMissionManager>().CurrentExtraMissionId);
            Assert.Empty(EngineLoop.Errors);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void InTheHolidaySeasonGiftsLieOnTheMapAndOtherwiseNone(bool season)
        {
            // The event start is set to yesterday in season and ten days ahead otherwise. Only day
            // and month are written.
            var start = DateTime.UtcNow.AddDays(season ? -1 : 10);
            Scenes.Christmas().Set("startDay", start.Day).Set("startMonth", start.Month);

            WaveTests.StartWave();
            var gifts = UnityEngine.Object.FindObjectsOfType<ChristmasGift>();
            // Three gifts in season, none otherwise. The spawner exists only in season.
            Assert.Equal(season ? 3 : 0, gifts.Length);
            Assert.Equal(season, Find<GiftSpawner>() != null);
            var spawn = Find<MapGenerationCoordinator>().SurvivorSpawnPoint.position;
            // Each gift must be inside the map bounds and reachable from the spawn.
            Assert.All(gifts, g => Assert.True(Find<MapGenerationCoordinator>().MapBounds.Contains(g.transform.position) && g.transform.position.IsReachableFrom(spawn)));
            Assert.Empty(EngineLoop.Errors);
        }

        private static void Regenerate(IMapMission mission)
        {
            // GenerateMap is asynchronous; the flag is set only by its completion callback.
            var done = false;
            Find<MapGenerationCoordinator>().GenerateMap(mission, () => done = true);
            EngineLoop.RunUntil(() => done, 30f);
            // One more frame lets objects created by the new map start before the caller inspects
            // them.
            EngineLoop.Step(EngineLoop.FrameTime);
        }

        private static List<string> Layout(global::TileMapGenerator generator)
        {
            // Removing "(Clone)" makes instance names match prefab names. Sorting makes the
            // comparison ignore tile order.
            return generator.PlayableTiles.Select(t => $"{t.pos}: {t.Representation.name.Replace("(Clone)", "")}").OrderBy(t => t).ToList();
        }
    }
}
