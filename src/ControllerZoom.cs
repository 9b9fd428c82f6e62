/*
 * Pushes the configured zoom factor into the sibling ProCamera2D pan-and-zoom component each time
 * this component is enabled.
 */
using UnityEngine;

public class ControllerZoom : MonoBehaviour
{

    [SerializeField] private float zoomFactor = 1f;

    private Com.LuisPedroFonseca.ProCamera2D.ProCamera2DPanAndZoom cam;
    private void OnEnable() {
        cam = GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DPanAndZoom>();
        cam.ControllerZoomFactor = zoomFactor;
    }

}
