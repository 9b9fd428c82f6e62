using Rewired;
using UnityEngine;

/// <summary>
/// Pans this camera target with the player's camera axes, in unscaled time.
/// </summary>
public class InputAxisCameraMovement : MonoBehaviour
{
    [SerializeField]
    private string horizontalAxis = "CameraHorizontal";

    [SerializeField]
    private string verticalAxis = "CameraVertical";

    [SerializeField]
    private float speed = 10f;

    public float Speed
    {
        get => speed;
        set => speed = value;
    }

    private void Update()
    {
        if (!ReInput.isReady)
        {
            return;
        }
        Vector2 input = ReInput.players.GetPlayer(0).GetAxis2D(horizontalAxis, verticalAxis);
        transform.position += (Vector3)(input * speed * Time.unscaledDeltaTime);
    }
}
