/*
 * Animates a UI Outline's offset between zero and one to mark a button as selected or hovered,
 * using tweens that run regardless of time scale. The outline colour is derived from the image
 * colour, and from the glyph display's background colour whenever that display reports a change.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OutlineButton : MonoBehaviour, ISelectHandler, IEventSystemHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private bool darker;
	[SerializeField]
	private bool onlyMouse;
	private Outline outline;
	private bool selected;
	private GlyphDisplay glyphDisplay;
	private Tween myTween;
	private Selectable selectable;
	private const float highlightTweenduration = 0.08f;
	private const float deselectTweenduration = 0.06f;

	private void OnEnable()
	{
		outline = GetComponent<Outline>();
		selectable = GetComponent<Selectable>();
		// Re-enabling kills any running tween and resets the button to no outline and not
		// selected.
		if (myTween != null)
		{
			myTween.Kill();
		}
		outline.effectDistance = Vector2.zero;
		selected = false;
	}

	private void Start()
	{
		var color = GetComponent<Image>().color;
		UpdateColor(color);
		glyphDisplay = GetComponent<GlyphDisplay>();
		if (glyphDisplay != null)
		{
			glyphDisplay.OnBackgroundColorChanged += UpdateColor;
		}
	}

	private void OnDestroy()
	{
		if (glyphDisplay != null)
		{
			glyphDisplay.OnBackgroundColorChanged -= UpdateColor;
		}
	}

	public void UpdateColor(Color color)
	{
		var to = darker ? Color.black : Color.white;
		// The colour is moved 70% of the way to black or white: red (1,0,0) gives (1,0.7,0.7), or
		// (0.3,0,0) when darker is set.
		outline.effectColor = Color.Lerp(color, to, 0.7f);
	}

	public void OnSelect(BaseEventData eventData)
	{
		// With onlyMouse, selecting by navigation shows nothing, but selected is still set, so
		// hovering will not show the outline either.
		if (!onlyMouse)
		{
			ShowOutline();
		}
		selected = true;
	}

	public void OnDeselect(BaseEventData eventData)
	{
		HideOutline();
		selected = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (!selected)
		{
			ShowOutline();
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (!selected)
		{
			HideOutline();
		}
	}

	public void ShowOutline()
	{
		if (myTween != null)
		{
			myTween.Kill();
		}
		// The grow tween starts from a zero-delay call stored in myTween, so a hide before it
		// fires kills it; interactable is checked only when it fires.
		myTween = DOVirtual.DelayedCall(0f, delegate
		{
			if (selectable != null && selectable.interactable)
			{
				myTween = DOTween.To(() => outline.effectDistance, delegate(Vector2 x)
				{
					outline.effectDistance = x;
				}, Vector2.one, 0.08f).SetEase(Ease.OutBack).SetUpdate(true);
			}
		}, true).SetUpdate(true);
	}

	public void HideOutline()
	{
		if (myTween != null)
		{
			myTween.Kill();
		}
		myTween = DOTween.To(() => outline.effectDistance, delegate(Vector2 x)
		{
			outline.effectDistance = x;
		}, Vector2.zero, 0.06f).SetEase(Ease.InSine).SetUpdate(true);
	}
}
