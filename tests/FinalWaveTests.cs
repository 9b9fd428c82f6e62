/*
 * Plays the final factory mission through the engine. StartFinalWave loads the Game scene at wave
 * three with every map piece and picks the last mission card. Each room is then cleared by
 * EarnKey, which kills zombies and works machines until the door key is held, and by OpenDoor,
 * which waits for the controller's room index to advance. Rooms are ordered by height, so index i
 * is the i-th room the squad reaches. Other tests cover locked doors, losing the squad, the
 * storage cars, a machine room's line, and the rocket launch as a second way to win.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FinalWaveTests : EngineTest
    {
        [Fact]
        public void WithEveryMapPieceTheFinalMissionLeadsThroughTheFactoryRoomsToTheEscapeAndWinsTheRun()
        {
            var game = StartFinalWave();
            var rooms = Rooms();
            Assert.Equal(4, rooms.Length);
            // Only the starting room shows no roof; the others stay covered until the squad
            // enters.
            Assert.Equal(new[] { false, true, true, true }, rooms.Select(r => r.Roof.IsShown));
            Assert.All(Squad(), s => Assert.True(Inside(rooms[0], s)));
            bool? won = null;
            game.GameFinished += w => won = w;
            var titles = new System.Collections.Generic.List<string>();

            for (int i = 0; i < rooms.Length; i++)
            {
                Assert.Equal(i, FinalWaveController.Instance.RoomIndex);
                titles.Add(((TextMeshProUGUI)Start.Fields.Get(Find<TutorialObjectivePanel>(), "titleText")).text);
                // The compact panel's texts, leaving out percentage readouts, must match the
                // mission system's current objectives in order.
                var listed = Find<CompactObjectiveStatusUI>().GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).Where(t => !t.EndsWith("%")).ToArray();
                Assert.Equal(Find<MissionBasedObjectiveSysten>().CurrentObjectives.Select(o => o.Description), listed);
                EarnKey(rooms[i]);
                OpenDoor(rooms[i]);
                // The last door leads out, so only earlier rooms check that the squad moved in and
                // the roof lifted.
                if (i < rooms.Length - 1)
                {
                    Assert.All(Squad(), s => Assert.True(Inside(rooms[i + 1], s)));
                    Assert.False(rooms[i + 1].Roof.IsShown);
                }
            }
            Assert.Equal("Factory entrance", titles[0]);
            Assert.Equal("Kill the foreman", titles[3]);
            // Each of the four rooms must show its own objective title.
            Assert.Equal(4, titles.Distinct().Count());
            EngineLoop.RunUntil(() => won != null, 30f);
            Assert.True(won);
            // A won run leaves nothing to continue.
            Assert.False(Start.Scenes.RunPersistency().IsThereRunToContinue());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AFactoryDoorOpensOnlyWithItsRoomsKeyAndTheRoomsAheadCannotBeReached()
        {
            StartFinalWave();
            var rooms = Rooms();
            // After the first door the squad is in room 1 without its key. Its door is locked, and
            // the next room's door collider is off, so it cannot be clicked.
            OpenDoor(rooms[0]);
            var door = rooms[1].Doors[0];
            var doorLock = door.GetComponentInParent<FactoryDoorLock>();
            Assert.False(FinalWaveController.Instance.HasADoorKey);
            Assert.True(doorLock.IsLocked);
            Assert.False(rooms[2].Doors[0].GetComponent<Collider2D>().enabled);

            // A loot click on the locked door must start no work on it: after five seconds nobody
            // is looting, it stays closed and the index stays at 1.
            Start.Scenes.ClickLoot(door.transform.position);
            EngineLoop.Run(5f);
            Assert.Null(door.CurrentLooter);
            Assert.False(door.IsOpened);
            Assert.Equal(1, FinalWaveController.Instance.RoomIndex);

            EarnKey(rooms[1]);
            Assert.False(doorLock.IsLocked);
            OpenDoor(rooms[1]);
            Assert.Equal(2, FinalWaveController.Instance.RoomIndex);
            // Opening room 1's door enables the collider of room 2's door.
            Assert.True(rooms[2].Doors[0].GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void LosingTheSquadInTheFactoryEndsTheRunAsALoss()
        {
            var game = StartFinalWave();
            OpenDoor(Rooms()[0]);
            bool? won = null;
            game.GameFinished += w => won = w;

            foreach (var survivor in Squad())
            {
                survivor.DealDamage(new Damage { damage = 10000f });
            }
            EngineLoop.RunUntil(() => won != null, 5f);
            Assert.False(won);
            Assert.False(Start.Scenes.RunPersistency().IsThereRunToContinue());
        }

        // A room's objectives count what their definer picks: in the storage, the cars as they are
        // filled and searched (one holds the door's key) and the vending machine.
        [Fact]
        public void TheStoragesObjectivesCountItsFilledCarsAsTheyAreSearchedAndOneHoldsTheKey()
        {
            // Runs before the wave starts, leaving only the storage in the pool and asking for one
            // standard room, so room 1 is the storage.
            StartFinalWave(controller =>
            {
                var rooms = (AbstractFactoryEventRoom[])Start.Fields.Get(controller, "standardEventRooms");
                Start.Fields.Set(controller, "standardEventRooms", rooms.Where(r => r.name == "storage").ToArray());
                Start.Fields.Set(controller, "standardRoomsAmount", 1);
            });
            OpenDoor(Rooms()[0]);
            var objectives = Find<MissionBasedObjectiveSysten>().CurrentObjectives.Cast<AbstractObjectiveDefinition>().ToArray();
            var cars = Rooms()[1].GetComponentsInChildren<SearchableContainer>();
            var searched = objectives.Single(o => o.ID == "factory_cars");
            // The cars objective counts only cars that hold prefabs. For example, five cars with
            // three filled give a quantity of 3.
            Assert.Equal(cars.Count(c => c.ContainedPrefabs.Length > 0), searched.Quantity);
            Assert.False(FinalWaveController.Instance.HasADoorKey);

            // Searching every car completes the cars objective and yields the key, while the
            // vending objective stays open.
            foreach (var car in cars)
            {
                Start.Scenes.ClickLoot(car.transform.position);
                EngineLoop.RunUntil(() => car.WasLootet, 15f);
            }
            EngineLoop.Run(3f);
            Assert.True(searched.Completed);
            Assert.False(objectives.Single(o => o.ID == "factory_vending").Completed);
            Assert.True(FinalWaveController.Instance.HasADoorKey);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AMachineRoomsLineDeliversItsItemsUntilTheSquadStopsTheMachine()
        {
            StartFinalWave();
            var rooms = Rooms();
            OpenDoor(rooms[0]);
            // If room 1 has nothing to work, its key is earned and the next room is used instead.
            if (Machines(rooms[1]).Length == 0)
            {
                EarnKey(rooms[1]);
                OpenDoor(rooms[1]);
            }
            var room = rooms[FinalWaveController.Instance.RoomIndex];
            var exit = room.GetComponentInChildren<FactoryItemExit>();
            // Single requires exactly one workable machine in the room, the one that stops the
            // line.
            var stopper = Machines(room).Single();
            EngineLoop.RunUntil(() => exit.DeliveredItems > 0, 30f);
            // The combiner feeding the exit must output packets only.
            Assert.Equal(FactoryItemType.Packet, room.GetComponentInChildren<FactoryChainGenerator>().GetComponentsInChildren<FactoryItemCombiner>()
                .First(c => c.Destination == exit).OutputItem.ItemTypes.Single());

            // After the stopper is worked and three seconds let items already in motion finish,
            // the delivered count must stay fixed for ten seconds. Every belt's animator must also
            // be at speed zero.
            Start.Scenes.ClickLoot(stopper.transform.position);
            EngineLoop.RunUntil(() => stopper.WasLootet, 15f);
            EngineLoop.Run(3f);
            var delivered = exit.DeliveredItems;
            EngineLoop.Run(10f);
            Assert.Equal(delivered, exit.DeliveredItems);
            Assert.All(room.GetComponentsInChildren<ConveyorBelt>(), b => Assert.Equal(0f, b.GetComponent<Animator>().speed));
        }

        [Fact]
        public void TheFinalMissionNeedsEveryMapPieceTheFinishedRocketComesFirstAndItsLaunchWinsTheRun()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            var game = RAGameManager.FindInstance();
            // With one piece missing, the final mission is absent. Adding the last piece completes
            // the map and makes FinalWaveMission the last option.
            game.WaveInfo.WaveNumber = 3;
            var pieces = Start.Scenes.ProjectAsset<MapPieceManager>("Map Pieces");
            pieces.CurrentPieces = pieces.PiecesNeeded - 1;
            Assert.DoesNotContain(game.GetAvailableMissions(), m => m is FinalWaveMission);
            pieces.AddPiece();
            Assert.True(Find<MapPieceHolder>().transform.Find("Complete Map").gameObject.activeSelf);
            Assert.IsType<FinalWaveMission>(game.GetAvailableMissions().Last());

            // Tools and parts are added before building the watchtower and the rocket workshop,
            // after which the rocket is building.
            GameBalance.Instance.ToolBalance.AddAmount(4);
            GameBalance.Instance.PartsBalance.AddAmount(80);
            RoomTests.Build(RoomTests.OpenRoomCards(0), "watchtower");
            RoomTests.Build(RoomTests.OpenRoomCards(1), "rocket_workshop");
            var rocket = Start.Scenes.ProjectAsset<RocketManager>("Rocket");
            Assert.True(rocket.IsBuilding);
            // Two rocket-part missions: each part lies in its map's scrapyard.
            for (var stage = 1; stage <= 2; stage++)
            {
                // Picks the card whose modifier event is the rocket part event.
                var partCard = MissionTests.OpenMissionCards().First(c => ((MapMission)c.Mission).PickedModifierEvent == rocket.RocketPartEvent);
                Start.Scenes.Click(partCard.MyButton);
                EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning && Squad().All(s => s.IsVisible), 30f);
                var scrapyard = Object.FindObjectsOfType<LootableHouse>().Single(h => h.ContainedPrefabs.Any(p => p.name == "Rocket Part"));
                Start.Scenes.ClickLoot(scrapyard.transform.position);
                // Looting the scrapyard that holds the Rocket Part must raise the rocket to this
                // stage. After the return, the workshop's day count must equal the stage.
                EngineLoop.RunUntil(() => rocket.RocketStage == stage, 60f);
                Start.Scenes.ClickBackToTruck();
                Start.Scenes.DismissThreatBubble();
                EngineLoop.RunUntil(() => Find<SurvivorTruck>().IsInBase && !Find<SurvivorTruck>().IsDriving, 60f);
                EngineLoop.Run(3f);
                Assert.Equal(stage, Find<RocketWorkshop>().CurrentDaysPassed);
            }
            // Skips the remaining stages, so the rocket mission is offered as the last card.
            rocket.RocketStage = rocket.NeededStage;
            bool? won = null;
            game.GameFinished += w => won = w;

            var card = MissionTests.OpenMissionCards().Last();
            Assert.IsType<RocketMission>(card.Mission);
            Start.Scenes.Click(card.MyButton);
            EngineLoop.RunUntil(() => won != null, 30f);
            Assert.True(won);
            Assert.True(rocket.IsActivated);
            // The launch leaves no survivor visible.
            Assert.All(Squad(), s => Assert.False(s.IsVisible));
            Assert.Empty(EngineLoop.Errors);
        }

        // The final mission of a run three waves in, once looting has found every map piece.
        private static RAGameManager StartFinalWave(System.Action<FinalWaveController> setup = null)
        {
            // The optional setup runs right after loading, before the mission is picked, so it can
            // change the controller's fields.
            Load("Game");
            setup?.Invoke(FinalWaveController.Instance);
            var game = RAGameManager.FindInstance();
            game.WaveInfo.WaveNumber = 3;
            var pieces = Start.Scenes.ProjectAsset<MapPieceManager>("Map Pieces");
            // Holding every needed piece makes the factory the last card, checked by its title.
            pieces.CurrentPieces = pieces.PiecesNeeded;
            var card = MissionTests.OpenMissionCards().Last();
            Assert.Equal("THE FACTORY", ((TextMeshProUGUI)Start.Fields.Get(card, "missionTitleField")).text);
            Start.Scenes.Click(card.MyButton);
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning && Squad().All(s => s.IsVisible), 30f);
            Assert.True(FinalWaveController.Instance.FinalWaveActivated);
            return game;
        }

        // What the player does for a room's key: sends the squad to work every machine and
        // console, and the squad's shots kill every zombie (a boss, tougher, only from the second
        // go, so a boss may outlive its room), until the key is picked up.
        private static void EarnKey(FactoryRoom room)
        {
            // Up to five passes: the first spares bosses, and later passes hit every zombie. Each
            // pass works every machine not yet worked, then waits three seconds for the key.
            for (int tries = 0; tries < 5 && !FinalWaveController.Instance.HasADoorKey; tries++)
            {
                foreach (var zombie in GameObjectSingleton<KillObserver>.Instance.AllStupidEnemies.Where(z => tries > 0 || z.GetComponent<Boss>() == null))
                {
                    zombie.DealDamage(new Damage { damage = 10000f });
                }
                foreach (var machine in Machines(room).Where(l => !l.WasLootet))
                {
                    Start.Scenes.ClickLoot(machine.transform.position);
                    EngineLoop.RunUntil(() => machine.WasLootet, 15f);
                }
                EngineLoop.Run(3f);
            }
            Assert.True(FinalWaveController.Instance.HasADoorKey);
        }

        // A loot click on the room's door: a survivor works it open and the squad goes through.
        private static void OpenDoor(FactoryRoom room)
        {
            // Waits for the index to pass its value before the click, so the helper works for any
            // room.
            var index = FinalWaveController.Instance.RoomIndex;
            Start.Scenes.ClickLoot(room.Doors[0].transform.position);
            EngineLoop.RunUntil(() => FinalWaveController.Instance.RoomIndex > index, 20f);
            EngineLoop.Run(1f);
            Assert.True(room.Doors[0].IsOpened);
        }

        // The machines, consoles and cars the squad can work in a room (the vending machine opens its shop).
        private static ProgressLootable[] Machines(FactoryRoom room)
        {
            // Filtering out FactoryDoor and VendingMachine by type means the machine-room test's
            // Single sees only the stopper.
            return room.GetComponentsInChildren<ProgressLootable>().Where(l => !(l is FactoryDoor) && !(l is VendingMachine)).ToArray();
        }

        private static FactoryRoom[] Rooms()
        {
            // Sorted by increasing y, so the array follows the order the squad walks.
            return Object.FindObjectsOfType<FactoryRoom>().OrderBy(r => r.transform.position.y).ToArray();
        }

        private static CharacterBehaviour[] Squad()
        {
            return SurvivorManager.Instance.AliveSurvivorsInTeam;
        }

        private static bool Inside(FactoryRoom room, CharacterBehaviour survivor)
        {
            // A survivor counts as inside when visible and within 10 units above the room's
            // origin. For example, a room at y 20 holds survivors from 20 up to just under 30.
            var y = survivor.transform.position.y - room.transform.position.y;
            return survivor.IsVisible && y >= 0f && y < 10f;
        }
    }
}
