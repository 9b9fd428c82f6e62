/*
 * At start, if a camera is assigned, turns off its follow smoothing, widens its numeric boundaries
 * by half and halves its drag-pan speed.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class StandaloneCameraAdjustments : MonoBehaviour
{
    [SerializeField] private ProCamera2D proCam;
    
    private void Start()
    {
        if(proCam == null)
            return;

        proCam.HorizontalFollowSmoothness =
            proCam.VerticalFollowSmoothness = 0;
        
        // Both the boundaries and the pan-and-zoom component must be on the camera's own object.
        ProCamera2DNumericBoundaries boundaries = proCam.GetComponent<ProCamera2DNumericBoundaries>();

        // Each boundary is scaled about the origin; a left boundary of -10 becomes -15 and a top
        // of 8 becomes 12, while a boundary at 0 stays put.
        boundaries.BottomBoundary *= 1.5f;
        boundaries.TopBoundary *= 1.5f;
        boundaries.LeftBoundary *= 1.5f;
        boundaries.RightBoundary *= 1.5f;

        proCam.GetComponent<ProCamera2DPanAndZoom>().DragPanSpeedMultiplier /= 2;
    }
}
