using UnityEngine;

/// <summary>
/// Turns upright item images (weapons drawn barrel-up) on their side so they lie like the others.
/// </summary>
public static class RectTransformImageExtensions
{
    private static readonly Vector3 lyingRotation = new Vector3(0f, 0f, -90f);

    public static void RotateIfImageTooHigh(this RectTransform rectTransform)
    {
        var size = rectTransform.rect.size;
        rectTransform.localEulerAngles = size.y > size.x ? lyingRotation : Vector3.zero;
    }
}
