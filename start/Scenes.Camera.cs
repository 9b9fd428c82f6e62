using Com.LuisPedroFonseca.ProCamera2D;
using MapGeneration;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // The game camera: presets for base, defeat and map (opening on the truck's entry point),
        // panning with the camera axes scaled by zoom, and a target point kept on the map; it ticks
        // in unscaled time.
        static partial void GameCamera(GameObject camera, RectTransform canvas)
        {
            var cam = camera.GetComponent<Camera>();
            cam.orthographicSize = 10f;
            var aspectZoom = camera.GetComponent<AdjustCamZoomFromAspectRatio>();
            if (aspectZoom != null)
            {
                // ProCamera2D owns the zoom here.
                aspectZoom.enabled = false;
            }

            var baseTarget = new GameObject("Base Camera Target").AddComponent<BaseCameraTarget>();
            baseTarget.transform.position = new Vector3(0f, 30f, 0f);
            new GameObject("Defeat Focus Point").AddComponent<DefeatFocusPoint>().transform.position = new Vector3(-40f, 30f, 0f);

            var target = new GameObject("Camera Target");
            var keeper = target.AddComponent<KeepTargetPointOnMap>();
            var axisInput = target.AddComponent<InputAxisCameraMovement>();

            var proCam = camera.GetComponent<ProCamera2D>();
            if (proCam == null)
            {
                proCam = camera.AddComponent<ProCamera2D>();
            }
            proCam.UpdateType = UpdateType.ManualUpdate;
            proCam.CameraTargets.Add(new CameraTarget { TargetTransform = target.transform });
            camera.AddComponent<UnscaledCameraTick>().Set("proCam2D", proCam);

            var panAndZoom = camera.AddComponent<ProCamera2DPanAndZoom>();
            panAndZoom.MaxZoomInAmount = 2f;
            panAndZoom.MaxZoomOutAmount = 1.5f;
            axisInput.Set("panAndZoom", panAndZoom);
            camera.AddComponent<ControllerZoom>().Set("zoomFactor", 2f);
            camera.AddComponent<ScalePanSpeedWithZoom>()
                .Set("minOrthoSize", 5f)
                .Set("maxOrthoSize", 15f)
                .Set("minSpeed", 5f)
                .Set("maxSpeed", 15f)
                .Set("mouseInput", panAndZoom)
                .Set("axisInput", axisInput);

            var fixedView = new CamSetting { camZoom = 6f, maxZoomin = 1f, maxZoomout = 1f };
            var zoom = camera.AddComponent<ZoomToBase>()
                .Set("cam", cam)
                .Set("camera2D", proCam)
                .Set("relativeMapPadding", 0.5f)
                .Set("baseCam", fixedView)
                .Set("busDrivingCam", fixedView)
                .Set("rocketCam", fixedView)
                .Set("defeatCam", fixedView)
                .Set("targetPointKeeper", keeper);
            RunOnLoaded(() => zoom.Set("mapLockedCam", new CamSetting { cameraTarget = Object.FindObjectOfType<MapGenerationCoordinator>().SurvivorSpawnPoint }));

            // On a desktop the panning camera follows without lag (until a preset brings its own
            // smoothing back), within wider bounds, and drags slower. The gamepad cursor's mark on
            // the ground, under the cursor wherever the camera looks.
            RunOnLoaded(() =>
            {
                camera.AddComponent<ProCamera2DNumericBoundaries>();
                camera.AddComponent<StandaloneCameraAdjustments>().Set("proCam", proCam);
                var cursor = Object.FindObjectOfType<ConsoleCursor>(true);
                if (cursor != null)
                {
                    new GameObject("Cursor Mark", typeof(SpriteRenderer)).AddComponent<CopyCanvasPosToWorld>()
                        .Set("referenceCanvasTransform", (RectTransform)cursor.transform)
                        .Set("lerpPercentage", 1f);
                }
            });
        }
    }
}
