/*
 * Plays a short color pulse with DOTween to mark special loot on sprite and line renderers. If
 * autoPlay is set, enabling the object plays the pulse in a preset color; otherwise callers pass a
 * color such as a rarity color. Sprites jump to the color at half alpha and then tween back to it,
 * while lines are set to half alpha.
 */
using DG.Tweening;
using UnityEngine;

public sealed class SpecialLootHighlight : MonoBehaviour
{
    [SerializeField] private bool autoPlay;
    [SerializeField] private Color colorOnAutoPlay;
    [SerializeField] private SpriteRenderer[] rarenessIndicators;
    [SerializeField] private LineRenderer[] lineRarenessIndicators;

    private void OnEnable()
    {
        if (autoPlay)
        {
            ShowSpecialLootHightlight(colorOnAutoPlay);
        }
    }

    public void ShowSpecialLootHightlight(Color color)
    {
        // Both the sprite tweens and the line tweens wait this 0.1 seconds before starting.
        float delayTime = 0.1f;
        Color startColor = color;
        Color targetColor = startColor;
        targetColor.a = 0.5f;

        foreach (var rarenessIndicator in rarenessIndicators)
        {
            // For example, a passed color with full alpha starts at 0.5 alpha and returns to full
            // alpha over 0.5 seconds.
            rarenessIndicator.color = targetColor;
            rarenessIndicator.DOColor(startColor, 0.5f ).SetEase(Ease.InOutExpo).SetDelay(delayTime);
        }

        foreach (var lineRarenessIndicator in lineRarenessIndicators)
        {
            Color2 startLineColor = new Color2(targetColor, targetColor);
            Color2 midLineColor = new Color2(targetColor, targetColor);
            // A zero-duration tween sets both ends of the line at once.
            lineRarenessIndicator.DOColor(startLineColor, startLineColor, 0);
            lineRarenessIndicator.DOColor(startLineColor, midLineColor, 2).SetEase(Ease.InOutExpo).SetDelay(delayTime);
        }
    }
}
