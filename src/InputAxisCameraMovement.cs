using Com.LuisPedroFonseca.ProCamera2D;
using Rewired;
using UnityEngine;

/// <summary>
/// Pans this camera target with the player's camera axes, in unscaled time, while the camera's pan
/// and zoom allows panning.
/// </summary>
public class InputAxisCameraMovement : MonoBehaviour
{
    [SerializeField]
    private string horizontalAxis = "CameraHorizontal";

    [SerializeField]
    private string verticalAxis = "CameraVertical";

    [SerializeField]
    private float speed = 10f;

    [SerializeField]
    private ProCamera2DPanAndZoom panAndZoom;

    public float Speed
    {
        get => speed;
        set => speed = value;
    }

    private void Update()
    {
        if (!ReInput.isReady || (panAndZoom != null && !panAndZoom.AllowPan))
        {
            return;
        }
        Vector2 input = ReInput.players.GetPlayer(0).GetAxis2D(horizontalAxis, verticalAxis);
        transform.position += (Vector3)(input * speed * Time.unscaledDeltaTime);
    }
}
