/*
 * Animates a Toggle on this object. Each value change swaps the sprite and tweens the rect width
 * between two set widths, using the ease and duration from tweenSetting.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedToggle : MonoBehaviour
{
    [SerializeField]
    private PanelTweenSetting tweenSetting;

    [SerializeField]
    private float normalWidth;
    [SerializeField]
    private float expandedWidth;
    [SerializeField]
    private Sprite normalSprite;
    [SerializeField]
    private Sprite expandedSprite;
    
    private Image imageField;
    
    private Toggle toggle;
    
    private RectTransform rect;
    
    private void Start()
    {
        rect = GetComponent<RectTransform>();
        imageField = GetComponent<Image>();
        toggle = GetComponent<Toggle>();

        toggle.onValueChanged.AddListener(value =>
        {
            OnToggleChanged(value);
        });
        
        // Applies the starting state once so the look matches isOn before any click. This goes
        // through the tween rather than snapping.
        OnToggleChanged(toggle.isOn);
    }

    private void OnToggleChanged(bool on)
    {
        imageField.sprite = on ? expandedSprite : normalSprite;

        // Only x is replaced, so the height is kept; e.g. with normalWidth 100 and expandedWidth
        // 180, turning on tweens the width to 180.
        var endWidth = rect.sizeDelta;
        endWidth.x = on ? expandedWidth : normalWidth;
        
        var ease = on ? tweenSetting.ExpandingEase : tweenSetting.ShrinkingEase;
        var duration = on ? tweenSetting.ExpandingDuration : tweenSetting.ShrinkingDuration;
        rect.DOSizeDelta(endWidth, duration, false).SetEase(ease);
    }
}
