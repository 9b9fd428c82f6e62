/*
 * Follows the main camera through a run. At the base it sits on a fixed point at size 6; when the
 * truck reaches the map it snaps to the spawn point at size 10. During a wave, Rewired camera axes
 * move a target point that is clamped to the generated map's bounds, and the pan speed scales with
 * the zoom. The tests also drive ZoomToBase's temporary and locking zooms. OnTheMap is the shared
 * entry point, and CombatTests and so BuffTests build on it too.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MapGeneration;
using Rewired;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CameraTests : EngineTest
    {
        public CameraTests()
        {
            // xUnit builds a new instance for every test, so each test starts from reset Rewired
            // devices.
            ReInput.ResetDevices();
        }

        // The run's first wave, once the truck has let the squad out on the map.
        internal static ZoomToBase OnTheMap()
        {
            var game = WaveTests.StartWave();
            var truck = Find<SurvivorTruck>();
            // Pan and zoom are only expected once the truck stops driving. The 10 s is the
            // timeout.
            EngineLoop.RunUntil(() => !truck.IsDriving, 10f);
            Assert.True(game.WaveInfo.IsWaveRunning && truck.IsOnMap);
            return Find<ZoomToBase>();
        }

        /// <summary>
        /// Panning moves this target point rather than the camera itself, so pan assertions read
        /// its position.
        /// </summary>
        private static Transform Target => Find<KeepTargetPointOnMap>().transform;

        private static Bounds Map => Find<MapGenerationCoordinator>().MapBounds;

        // A point near the map's left edge, away from where the truck comes in.
        private static Vector2 Aside => new Vector2(Map.min.x + 2f, Map.center.y);

        /// <summary>
        /// The axis values persist across frames, which is why tests stop panning with Pan(0, 0).
        /// </summary>
        private static void Pan(float x, float y)
        {
            var player = ReInput.players.GetPlayer(0);
            player.SetAxis("CameraHorizontal", x);
            player.SetAxis("CameraVertical", y);
        }

        [Fact]
        public void TheCameraFollowsTheTruckToTheMapPansThereDuringTheWaveAndComesBackToTheBase()
        {
            Load("Game");
            var camera = Camera.main;
            var panAndZoom = camera.GetComponent<ProCamera2DPanAndZoom>();
            var basePoint = Find<BaseCameraTarget>().transform.position;
            var truck = Find<SurvivorTruck>();
            Assert.Equal(6f, camera.orthographicSize);
            // At the base, full pan input over half a second must leave the camera exactly on the
            // base point.
            Pan(1f, 1f);
            EngineLoop.Run(0.5f);
            Assert.Equal((Vector2)basePoint, (Vector2)camera.transform.position);

            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => truck.IsOnMap, 30f);
            var entry = Find<MapGenerationCoordinator>().SurvivorSpawnPoint.position;
            // One frame after the truck arrives, the camera should have snapped to the spawn point
            // at size 10, with panning still off while the truck drives.
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal(10f, camera.orthographicSize);
            Assert.Equal((Vector2)entry, (Vector2)camera.transform.position);
            Assert.False(panAndZoom.AllowPan);

            EngineLoop.RunUntil(() => !truck.IsDriving, 10f);
            Assert.True(panAndZoom.AllowPan && panAndZoom.AllowZoom);
            // One notch of scroll up zooms in, which lowers the orthographic size.
            Input.SetMouseScrollDelta(Vector2.up);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.True(camera.orthographicSize < 10f);
            EngineLoop.Run(0.5f);
            // The (1, 1) pan set earlier is still applied, so the target drifts more than 4 units
            // right of the entry.
            Assert.True(Target.position.x > entry.x + 4f);

            // The axes are cleared first so they cannot carry the target away while the truck
            // leaves.
            Pan(0f, 0f);
            Start.Scenes.ClickBackToTruck();
            EngineLoop.RunUntil(() => !RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 10f);
            var truckOnMap = truck.transform.position;
            EngineLoop.Run(0.5f);
            // Once the wave ends, the target sits on the truck and panning is off again.
            Assert.Equal((Vector2)truckOnMap, (Vector2)Target.position);
            Assert.False(panAndZoom.AllowPan);

            EngineLoop.RunUntil(() => truck.IsInBase, 30f);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal(6f, camera.orthographicSize);
            Assert.Equal((Vector2)basePoint, (Vector2)camera.transform.position);
            Assert.False(panAndZoom.AllowPan);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void PanningStopsAtTheMapEdge()
        {
            OnTheMap();
            // Holding up for 2 s pushes the target past the top of the map, which shows the clamp.
            Pan(0f, 1f);
            EngineLoop.Run(2f);
            Pan(0f, 0f);
            EngineLoop.Run(1f);

            // The target stops exactly at the top bound. The camera may trail it by up to 0.05.
            Assert.Equal(Map.max.y, Target.position.y);
            Assert.InRange(Camera.main.transform.position.y, Map.max.y - 0.05f, Map.max.y + 0.05f);
        }

        [Fact]
        public void LosingTheGameTurnsTheCameraToTheDefeatView()
        {
            OnTheMap();
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                survivor.DealDamage(new Damage { damage = 10000f });
            }
            EngineLoop.Run(1f);

            var defeat = Find<DefeatFocusPoint>();
            Assert.True(defeat.gameObject.activeSelf);
            Assert.Equal((Vector2)defeat.transform.position, (Vector2)Camera.main.transform.position);
            Assert.Equal(6f, Camera.main.orthographicSize);
            Assert.False(Camera.main.GetComponent<ProCamera2DPanAndZoom>().AllowPan);
        }

        [Theory]
        [InlineData(3f, 5f)]
        [InlineData(10f, 10f)]
        [InlineData(20f, 15f)]
        public void PanSpeedFollowsTheZoomBetweenMinAndMax(float orthoSize, float speed)
        {
            OnTheMap();
            var start = Target.position.x;
            Camera.main.GetComponent<ProCamera2D>().UpdateScreenSize(orthoSize);
            EngineLoop.Step(EngineLoop.FrameTime);

            Assert.Equal(speed, Find<InputAxisCameraMovement>().Speed, 3);
            // The edge pan speed is 1.5 times the axis speed, so 15 at size 10.
            Assert.Equal(speed * 1.5f, Camera.main.GetComponent<ProCamera2DPanAndZoom>().EdgesPanSpeed.x, 3);
            Pan(-1f, 0f);
            EngineLoop.Run(0.2f);
            // Full left input for 0.2 s moves the target speed × 0.2 units, for example 2 units at
            // speed 10.
            Assert.Equal(start - speed * 0.2f, Target.position.x, 1);
        }

        [Fact]
        public void MapSettingsTakeThePaddedMapBoundsAndTheOpeningZoom()
        {
            var zoom = OnTheMap();
            var map = zoom.MapFreeCam;
            // Each map edge is padded by 1.5 units, in the order top, bottom, left, right.
            Assert.Equal(new[] { Map.max.y + 1.5f, Map.min.y - 1.5f, Map.min.x - 1.5f, Map.max.x + 1.5f },
                new[] { map.topBound, map.bottomBound, map.leftBound, map.rightBound });
            Assert.Equal(map.topBound, zoom.MapLockedCam.topBound);
            Assert.Equal(10f, map.camZoom);
            Assert.Equal(2f, map.maxZoomin);
        }

        [Fact]
        public void SwitchingToTheMapSnapsTheCameraUnsmoothedThenRestoresSmoothing()
        {
            Load("Game");
            var proCam = Camera.main.GetComponent<ProCamera2D>();
            var truck = Find<SurvivorTruck>();
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => truck.IsOnMap, 30f);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal((Vector2)Find<MapGenerationCoordinator>().SurvivorSpawnPoint.position, (Vector2)proCam.transform.position);
            // Smoothing is zero on the snap frame, so the camera lands on the spawn point in that
            // one frame.
            Assert.Equal(0f, proCam.HorizontalFollowSmoothness);

            EngineLoop.Run(0.2f);
            Assert.Equal(0.15f, proCam.HorizontalFollowSmoothness);
            Assert.Equal(0.15f, proCam.VerticalFollowSmoothness);
        }

        [Fact]
        public void TemporaryZoomPansWhilePausedThenGivesPanningBack()
        {
            var zoom = OnTheMap();
            var panAndZoom = Camera.main.GetComponent<ProCamera2DPanAndZoom>();
            var start = Target.position.x;
            // With game time stopped, the test still expects the zoom to move the target.
            Time.timeScale = 0f;
            zoom.TemporaryZoomTo(Aside);
            Assert.False(panAndZoom.AllowPan);
            Pan(1f, 0f);
            EngineLoop.Run(0.1f);
            // Partway through the move, the target lies between its start and the point it is
            // heading for (which is to the left), despite the right pan input.
            Assert.InRange(Target.position.x, Aside.x + 0.1f, start - 0.1f);

            Pan(0f, 0f);
            EngineLoop.Run(0.3f);
            Assert.Equal(Aside, (Vector2)Target.position);
            Assert.True(panAndZoom.AllowPan);
            Pan(1f, 0f);
            EngineLoop.Run(0.2f);
            // Panning is back: 0.2 s of right input moves the target 1.5 to 2.5 units.
            Assert.InRange(Target.position.x, Aside.x + 1.5f, Aside.x + 2.5f);
        }

        [Fact]
        public void ZoomToAndLockKeepsPanningOffUntilRestored()
        {
            var zoom = OnTheMap();
            var panAndZoom = Camera.main.GetComponent<ProCamera2DPanAndZoom>();
            var done = false;
            var point = new GameObject("Point").transform;
            point.position = Aside;
            // The callback runs once the zoom has arrived. The test records that in done.
            zoom.ZoomToAndLock(point, () => done = true);
            EngineLoop.Run(0.5f);

            Assert.True(done);
            Assert.Equal(Aside, (Vector2)Target.position);
            Assert.False(panAndZoom.AllowPan || panAndZoom.AllowZoom);
            Pan(1f, 0f);
            EngineLoop.Run(0.2f);
            // While locked, pan input leaves the target where it is.
            Assert.Equal(Aside.x, Target.position.x);

            zoom.RestorePanning();
            EngineLoop.Run(0.2f);
            Assert.True(Target.position.x > Aside.x + 1f);
        }
    }
}
