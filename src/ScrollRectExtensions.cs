/*
 * Computes a normalized scroll position that brings a child near the middle of a ScrollRect's
 * viewport. It forces a canvas update first so that the rect sizes it reads are current.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
	public static Vector2 GetSnapToPositionToBringChildIntoView(this ScrollRect instance, RectTransform child)
	{
		Canvas.ForceUpdateCanvases();

		Vector2 viewportSize = instance.viewport.rect.size;
		Vector2 contentSize = instance.content.rect.size;
		Vector2 childPos = child.anchoredPosition;

		Vector2 snapPos = Vector2.zero;
		// Example: child x 600, viewport width 400 and content width 1000 give (600 - 200) / 600 ≈
		// 0.67. Clamp01 keeps each axis in 0..1.
		snapPos.x = Mathf.Clamp01((childPos.x - (viewportSize.x / 2f)) / (contentSize.x - viewportSize.x));
		snapPos.y = Mathf.Clamp01((childPos.y - (viewportSize.y / 2f)) / (contentSize.y - viewportSize.y));
		return snapPos;
	}
}
