using System;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using MapGeneration;
using Rewired;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CameraTests : EngineTest
    {
        private static readonly Bounds Map = new Bounds(new Vector3(20f, -10f, 0f), new Vector3(40f, 20f, 0f));

        public CameraTests()
        {
            ReInput.ResetDevices();
        }

        private static ZoomToBase LoadGame()
        {
            Load("Game");
            var coordinator = Find<MapGenerationCoordinator>();
            var resized = (Action<Bounds>)typeof(MapGenerationCoordinator)
                .GetField("MapResized", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(coordinator);
            resized.Invoke(Map);
            return Find<ZoomToBase>();
        }

        private static Transform Target => Find<KeepTargetPointOnMap>().transform;

        private static void Pan(float x, float y)
        {
            var player = ReInput.players.GetPlayer(0);
            player.SetAxis("CameraHorizontal", x);
            player.SetAxis("CameraVertical", y);
        }

        [Fact]
        public void PanningOnTheFreeMapMovesTheCameraAndStopsAtTheMapEdge()
        {
            var zoom = LoadGame();
            var camera = Camera.main;
            zoom.SetFreeMap();
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal(new Vector2(0f, 0f), (Vector2)Target.position);

            Pan(1f, 0f);
            EngineLoop.Run(0.5f);
            Assert.InRange(Target.position.x, 4.5f, 5.5f);
            Pan(0f, 1f);
            EngineLoop.Run(1f);
            Pan(0f, 0f);
            EngineLoop.Run(1f);

            Assert.Equal(0f, Target.position.y);
            Assert.InRange(camera.transform.position.x, Target.position.x - 0.05f, Target.position.x + 0.05f);
            Assert.InRange(camera.transform.position.y, -0.05f, 0.05f);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void PresetsSwitchBetweenTheFixedBaseAndThePannableMap()
        {
            var zoom = LoadGame();
            var camera = Camera.main;
            var panAndZoom = camera.GetComponent<ProCamera2DPanAndZoom>();
            var basePoint = Find<BaseCameraTarget>().transform.position;
            Assert.Equal(6f, camera.orthographicSize);
            Assert.False(panAndZoom.AllowPan);
            Pan(1f, 1f);
            EngineLoop.Run(0.5f);
            Assert.Equal(basePoint, Target.position);
            Assert.Equal((Vector2)basePoint, (Vector2)camera.transform.position);

            zoom.LockToMap();
            EngineLoop.Run(0.5f);
            Assert.Equal(10f, camera.orthographicSize);
            Assert.Equal(new Vector2(0f, 0f), (Vector2)Target.position);
            Assert.False(panAndZoom.AllowPan);

            zoom.SetFreeMap();
            Assert.True(panAndZoom.AllowPan && panAndZoom.AllowZoom);
            EngineLoop.Run(0.5f);
            Assert.True(Target.position.x > 4f);

            zoom.LockToBase();
            EngineLoop.Run(0.5f);
            Assert.Equal(6f, camera.orthographicSize);
            Assert.Equal((Vector2)basePoint, (Vector2)camera.transform.position);
        }

        [Theory]
        [InlineData(3f, 5f)]
        [InlineData(10f, 10f)]
        [InlineData(20f, 15f)]
        public void PanSpeedFollowsTheZoomBetweenMinAndMax(float orthoSize, float speed)
        {
            LoadGame().SetFreeMap();
            Camera.main.GetComponent<ProCamera2D>().UpdateScreenSize(orthoSize);
            EngineLoop.Step(EngineLoop.FrameTime);

            Assert.Equal(speed, Find<InputAxisCameraMovement>().Speed, 3);
            Assert.Equal(speed * 1.5f, Camera.main.GetComponent<ProCamera2DPanAndZoom>().EdgesPanSpeed.x, 3);
            Pan(-1f, -1f);
            EngineLoop.Run(0.5f);
            Assert.Equal(-speed * 0.5f, Target.position.y, 1);
        }

        [Fact]
        public void MapSettingsTakeThePaddedMapBoundsAndTheOpeningZoom()
        {
            var zoom = LoadGame();
            var map = zoom.MapFreeCam;
            Assert.Equal(new[] { 1.5f, -21.5f, -1.5f, 41.5f }, new[] { map.topBound, map.bottomBound, map.leftBound, map.rightBound });
            Assert.Equal(map.topBound, zoom.MapLockedCam.topBound);
            Assert.Equal(10f, map.camZoom);
            Assert.Equal(2f, map.maxZoomin);
        }

        [Fact]
        public void SwitchingSnapsTheCameraUnsmoothedThenRestoresSmoothing()
        {
            var zoom = LoadGame();
            var proCam = Camera.main.GetComponent<ProCamera2D>();
            zoom.LockToMap();
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal(Vector2.zero, (Vector2)proCam.transform.position);
            Assert.Equal(0f, proCam.HorizontalFollowSmoothness);

            EngineLoop.Run(0.2f);
            Assert.Equal(0.15f, proCam.HorizontalFollowSmoothness);
            Assert.Equal(0.15f, proCam.VerticalFollowSmoothness);
        }

        [Fact]
        public void TemporaryZoomPansWhilePausedThenGivesPanningBack()
        {
            var zoom = LoadGame();
            var panAndZoom = Camera.main.GetComponent<ProCamera2DPanAndZoom>();
            zoom.SetFreeMap();
            Time.timeScale = 0f;
            zoom.TemporaryZoomTo(new Vector3(12f, -8f, 0f));
            Assert.False(panAndZoom.AllowPan);
            Pan(1f, 0f);
            EngineLoop.Run(0.1f);
            Assert.InRange(Target.position.x, 0.1f, 11.9f);

            Pan(0f, 0f);
            EngineLoop.Run(0.3f);
            Assert.Equal(new Vector2(12f, -8f), (Vector2)Target.position);
            Assert.True(panAndZoom.AllowPan);
            Pan(1f, 0f);
            EngineLoop.Run(0.5f);
            Assert.InRange(Target.position.x, 16.5f, 17.5f);
            Pan(0f, 0f);
            EngineLoop.Run(1f);
            Assert.InRange(Camera.main.transform.position.x, Target.position.x - 0.1f, Target.position.x + 0.1f);
        }

        [Fact]
        public void ZoomToAndLockKeepsPanningOffUntilRestored()
        {
            var zoom = LoadGame();
            var panAndZoom = Camera.main.GetComponent<ProCamera2DPanAndZoom>();
            zoom.SetFreeMap();
            var done = false;
            var point = new GameObject("Point").transform;
            point.position = new Vector3(30f, -15f, 0f);
            zoom.ZoomToAndLock(point, () => done = true);
            EngineLoop.Run(0.5f);

            Assert.True(done);
            Assert.Equal(new Vector2(30f, -15f), (Vector2)Target.position);
            Assert.False(panAndZoom.AllowPan || panAndZoom.AllowZoom);
            Pan(1f, 0f);
            EngineLoop.Run(0.2f);
            Assert.Equal(30f, Target.position.x);

            zoom.RestorePanning();
            EngineLoop.Run(0.2f);
            Assert.True(Target.position.x > 31f);
        }
    }
}
