using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// A simple bubble used to show a small popup-tooltip inside of the game.
/// </summary>
public class MouseTooltipBubble : AbstractInfoBubble
{
    [SerializeField] TextMeshProUGUI textField = default;

    InputInformation inputInformation;
    RectTransform consoleCursor;

    string cachedMessage;
    float cachedDuration;

    Camera cam;
    RectTransform trans;
    int trackingType;
    bool cachedWorldSpace;
    Vector3 cachedWorldTrackingPosition;
    Vector3 actualWorldTrackingPosition;

    /// <summary>
    /// Current mouse position. If playing with a joystick, this actually tracks the cursor position.
    /// </summary>
    Vector2 currentMouseScreenPosition
    {
        get
        {
            // With a joystick the on-screen console cursor stands in for the mouse.
            if (inputInformation.UsingJoystick) return consoleCursor.position;
            else return Input.mousePosition;
        }
    }

    /// <summary>
    /// No separate object is toggled on expand; the bubble itself is used.
    /// </summary>
    protected override GameObject ActivatableObject => null;

    protected override void Awake()
    {
        base.Awake();
        cam = Camera.main;
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        consoleCursor = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ConsoleCursor>().GetComponent<RectTransform>();
        trans = transform.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Shows this tooltip.
    /// </summary>
    /// <param name="text">The text that should be displayed</param>
    /// <param name="duration">How long the tooltip should be displayed</param>
    public void ShowMouseTooltip(string text, float duration)
    {
        // Only caches the values; they take effect when the base class calls
        // ApplyCachedInformation.
        TryToExpand();

        cachedMessage = text;
        cachedDuration = duration;
        cachedWorldSpace = false;
    }

    /// <summary>
    /// Shows this tooltip, instantiated at some world position.
    /// </summary>
    /// <param name="text">The text that should be displayed</param>
    /// <param name="duration">How long the tooltip should be displayed</param>
    /// <param name="position">The position where the tooltip should be displayed</param>
    public void ShowWorldSpaceTooltip(string text, float duration, Vector3 position)
    {
        TryToExpand();

        cachedMessage = text;
        cachedDuration = duration;
        cachedWorldSpace = true;
        cachedWorldTrackingPosition = position;
    }

    /// <summary>
    /// Converts the current pointer position into a world point once, so the bubble then stays at
    /// that world spot instead of following the pointer.
    /// </summary>
    public void ShowWorldSpaceTooltipAtMouse(string text, float duration) => ShowWorldSpaceTooltip(text, duration, cam.ScreenToWorldPoint(currentMouseScreenPosition));

    Tween closingTween;

    public override void ApplyCachedInformation()
    {
        // 1 follows the pointer in screen space, 2 follows a fixed world point, and 0 means no
        // tracking.
        trackingType = cachedWorldSpace ? 2 : 1;
        actualWorldTrackingPosition = cachedWorldTrackingPosition;
        textField.text = cachedMessage;
        // Auto-hides after the cached duration; OnClose kills this tween if the bubble closes
        // earlier.
        closingTween = DOVirtual.DelayedCall(cachedDuration, () => Hide());
    }

    /// <summary>
    /// LateUpdate places the bubble after this frame's camera and cursor movement.
    /// </summary>
    private void LateUpdate()
    {
        // Update position if this is a Screenspace bubble
        if (trackingType == 1)
        {
            trans.position = currentMouseScreenPosition; 
        }
        else if (trackingType == 2)
        {
            // Reposition the tooltip according to the world space position
            trans.position = cam.WorldToScreenPoint(actualWorldTrackingPosition);
        }
    }

    protected override void OnClose()
    {
        closingTween?.Kill();
        // Stops LateUpdate from moving the closed bubble.
        trackingType = 0;
    }
}
