// ProCamera2D pan and zoom: zooms with the mouse wheel (and the pad's zoom axis) within its bounds, pans by mouse drag and at the screen's edges, from the engine stand-in's Input (working replacement).
using Rewired;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public partial class ProCamera2DPanAndZoom : MonoBehaviour
    {
        private const float WheelZoomStep = 1f;
        private const float EdgeBand = 0.1f;

        public bool AllowPan = true;
        public bool AllowZoom = true;
        public float MaxZoomInAmount = 2f;
        public float MaxZoomOutAmount = 2f;
        public float DragPanSpeedMultiplier = 1f;
        public Vector2 EdgesPanSpeed = new Vector2(2f, 2f);
        public float ControllerZoomFactor = 1f;

        private Camera cam;
        private float initialCamSize;
        private Vector3? dragFrom;

        // The zoom bounds are taken from the camera's size whenever the component is enabled.
        private void OnEnable()
        {
            cam = GetComponent<Camera>();
            initialCamSize = cam.orthographicSize;
            dragFrom = null;
        }

        private void Update()
        {
            if (AllowZoom)
            {
                Zoom();
            }
            if (AllowPan)
            {
                Pan();
            }
            else
            {
                dragFrom = null;
            }
        }

        private void Zoom()
        {
            float input = Input.mouseScrollDelta.y * WheelZoomStep
                + ReInput.players.GetPlayer(0).GetAxis("CameraZoom") * ControllerZoomFactor * Time.unscaledDeltaTime;
            if (input == 0f)
            {
                return;
            }
            float size = Mathf.Clamp(cam.orthographicSize - input, initialCamSize / MaxZoomInAmount, initialCamSize * MaxZoomOutAmount);
            var proCam = GetComponent<ProCamera2D>();
            if (proCam != null)
            {
                proCam.UpdateScreenSize(size);
            }
            else
            {
                cam.orthographicSize = size;
            }
        }

        // Moves the camera's first target (or the camera) by the drag, else at the edge speeds.
        private void Pan()
        {
            var proCam = GetComponent<ProCamera2D>();
            var target = proCam != null && proCam.CameraTargets.Count > 0 && proCam.CameraTargets[0].TargetTransform != null ? proCam.CameraTargets[0].TargetTransform : transform;
            var pointer = Input.mousePosition;
            if (Input.GetMouseButton(0))
            {
                if (dragFrom.HasValue)
                {
                    var moved = cam.ScreenToWorldPoint(dragFrom.Value) - cam.ScreenToWorldPoint(pointer);
                    target.position += new Vector3(moved.x, moved.y, 0f) * DragPanSpeedMultiplier;
                }
                dragFrom = pointer;
                return;
            }
            dragFrom = null;
            // A pointer off the screen (or on its border) pans nothing.
            if (pointer.x <= 0f || pointer.y <= 0f || pointer.x >= Screen.width || pointer.y >= Screen.height)
            {
                return;
            }
            float x = pointer.x < Screen.width * EdgeBand ? -1f : pointer.x > Screen.width * (1f - EdgeBand) ? 1f : 0f;
            float y = pointer.y < Screen.height * EdgeBand ? -1f : pointer.y > Screen.height * (1f - EdgeBand) ? 1f : 0f;
            target.position += new Vector3(x * EdgesPanSpeed.x, y * EdgesPanSpeed.y, 0f) * Time.unscaledDeltaTime;
        }
    }
}
