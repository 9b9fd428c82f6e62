/*
 * Checks the squad once it is out on the map: autonomous targeting, shooting and wandering, the
 * held regroup button steering the squad to the pointer, and the gamepad character selector that
 * pauses the wave. Its two internal helpers, OnTheMap and Zombie, also set up the map and a lone
 * zombie for the combat and hint tests. Input is driven through Rewired player buttons and the
 * mouse position, stepping the engine one frame at a time where timing matters.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using MapGeneration;
using Rewired;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SquadTests : EngineTest
    {
        // The squad once the truck has let it out on the map.
        internal static CharacterBehaviour[] OnTheMap()
        {
            WaveTests.StartWave();
            var truck = Find<SurvivorTruck>();
            // Waits up to 10 seconds for the truck to stop driving before the squad is returned.
            EngineLoop.RunUntil(() => !truck.IsDriving, 10f);
            return SurvivorManager.Instance.AliveSurvivorsInTeam;
        }

        // The only zombie on the map: the wave's others are cleared and its spawners stopped, as at
        // the wave's end; then one of the type at the position, from the scene's pool.
        internal static StupidEnemy Zombie(ZombieType type, Vector3 position, int level = 1)
        {
            // The same cleanup as at a wave's end, so the zombie returned is the only one on the
            // map.
            new WaveEndCleanup().CleanupEnemiesAndItems();
            // Always the first leveled prefab; the level is set on the instance afterwards.
            var zombie = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(type.LeveledPrefabs[0].transform).GetComponent<StupidEnemy>();
            zombie.transform.position = position;
            zombie.Level = level;
            return zombie;
        }

        [Fact]
        public void ASurvivorTakesAZombieInRangeAsItsTargetShootsItDeadAndThenWandersAgain()
        {
            var survivor = OnTheMap()[0];
            // Out of the truck, it looks for its target on the next frame.
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.IsType<WanderPoint>(survivor.CurrentTarget);
            // On the road the squad came in by, towards the middle of its tile, clear of the houses.
            var road = Find<MapGenerationCoordinator>().SurvivorSpawnPoint.position - survivor.Position;
            // A walker of level 8, as the spawners send them at a higher threat.
            var zombie = Zombie(Scenes.Zombie("walker"), survivor.Position + road.normalized * 2f, 8);

            // The cast makes this a reference comparison through the ICharacterTarget interface.
            EngineLoop.RunUntil(() => survivor.CurrentTarget == (ICharacterTarget)zombie, 2f);
            Assert.Same(zombie, survivor.CurrentTarget);
            EngineLoop.RunUntil(() => zombie.IsCompletelyDamaged, 10f);
            Assert.True(zombie.IsCompletelyDamaged);
            // The last fought position must lie within 1 unit of where the zombie died.
            Assert.InRange(Vector2.Distance(survivor.GetComponent<FightHandler>().LastFoughtPosition, zombie.Position), 0f, 1f);
            Assert.True(survivor.Character.Stats.WeaponItemSlot.CurrentAmmoInClip < 6);

            // After 1.5 seconds with no zombie left, the target is expected to be a wander point
            // again.
            EngineLoop.Run(1.5f);
            Assert.IsType<WanderPoint>(survivor.CurrentTarget);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void HoldingTheRegroupButtonWalksTheSquadToThePointerAndLettingGoRegroupsItThere()
        {
            var squad = OnTheMap();
            var player = ReInput.players.GetPlayer(0);
            var button = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UseRegroup);
            // A point on the road of the tile where the squad came in, clear of its houses.
            var goal = Find<MapGenerationCoordinator>().SurvivorSpawnPoint.position + Vector3.down * 3f;
            var camera = Camera.main;
            var steering = Find<ShootAtPlayerTarget>();
            var started = 0;
            steering.ForcedMovementStarted += () => started++;

            // The button is held through the mouse controller for the whole loop.
            player.SetButton(button, true, ReInput.controllers.Mouse);
            // Runs at most 600 frames and stops early once every survivor is within 1 unit of the
            // goal; the pointer is re-aimed at the goal each frame so it stays there if the camera
            // moves.
            for (var frame = 0; frame < 600 && squad.Any(s => Vector2.Distance(s.Position, goal) > 1f); frame++)
            {
                Input.SetMousePosition(camera.WorldToScreenPoint(goal));
                EngineLoop.Step(EngineLoop.FrameTime);
            }
            // The forced movement must start exactly once for the whole hold, not once per frame.
            Assert.Equal(1, started);
            Assert.Contains(Find<ProCamera2D>().CameraTargets, t => t.TargetTransform == steering.transform);
            Assert.All(squad, s => Assert.InRange(Vector2.Distance(s.Position, goal), 0f, 1f));
            Assert.All(squad, s => Assert.False(s.Autonomous));

            // Releasing the button and stepping one frame must switch to the regroup tactic at the
            // goal and drop the steering object from the camera targets.
            player.SetButton(button, false, ReInput.controllers.Mouse);
            EngineLoop.Step(EngineLoop.FrameTime);
            var regroup = Find<SquadRegroupTactic>();
            Assert.True(regroup.Activated);
            Assert.Equal((Vector2)goal, (Vector2)regroup.RegroupToken.Position, new Vector2Comparer());
            Assert.All(squad, s => Assert.True(s.Autonomous && s.SearchParameterOverrides.Contains(regroup.RegroupToken)));
            Assert.DoesNotContain(Find<ProCamera2D>().CameraTargets, t => t.TargetTransform == steering.transform);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void HoldingTheGamepadsSelectButtonPausesTheWaveAndZoomsToTheSelectedPortraitsSurvivor()
        {
            var squad = OnTheMap();
            var player = ReInput.players.GetPlayer(0);
            var button = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.GameplaycharacterSelect);
            var target = Find<ProCamera2D>().CameraTargets[0].TargetTransform;

            // After half a second held, time scale 0 shows the wave is paused.
            player.SetButton(button, true);
            EngineLoop.Run(0.5f);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Find<GameplayControllerCharacterSelector>().Active);
            Assert.Same(squad[0], Find<GameplayControllerCharacterSelector>().selectedCharacter.CharacterReference);
            // The first camera target must have moved to the selected survivor's grid position.
            Assert.Equal((Vector2)squad[0].OnGridPosition, (Vector2)target.position, new Vector2Comparer());

            player.SetButton(button, false);
            EngineLoop.Run(0.2f);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Find<GameplayControllerCharacterSelector>().Active);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// Treats two vectors as equal when they are less than 0.05 units apart.
        /// </summary>
        private class Vector2Comparer : System.Collections.Generic.IEqualityComparer<Vector2>
        {
            public bool Equals(Vector2 a, Vector2 b) => Vector2.Distance(a, b) < 0.05f;

            /// <summary>
            /// A constant hash sends every pair to Equals, since a distance tolerance cannot give
            /// near-equal vectors matching hashes.
            /// </summary>
            public int GetHashCode(Vector2 v) => 0;
        }
    }
}
