/*
 * Each frame, scales the main orthographic camera's size up as the screen's height/width ratio
 * exceeds the reference, never below its starting size.
 */
using UnityEngine;

public class AdjustCamZoomFromAspectRatio : MonoBehaviour {
    [SerializeField] float referenceRatio = 9f / 16f;

    Camera cam;
    float currentRatio;
    float baseZoom;

    void Start() {
        cam = Camera.main;
        baseZoom = cam.orthographicSize;
    }

    void Update() {
        currentRatio = Screen.height / (float)Screen.width;
        // Ratio 0.75 against 0.5625 gives 1.1875 times the base zoom.
        cam.orthographicSize = baseZoom * Mathf.Clamp(1 + (currentRatio - referenceRatio), 1, Mathf.Infinity);
    }
}
