using DG.Tweening;
using UnityEngine;

/// <summary>
/// The darkening overlay over the base: the sun goes down for event missions and night, and comes
/// up again unless the night was made permanent.
/// </summary>
public class BaseOverlayController : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup overlay;

    [SerializeField]
    private float nightAlpha = 0.85f;

    [SerializeField]
    private float fadeDuration = 1f;

    public bool PermanentNight { get; private set; }

    public void SunDown(bool instant)
    {
        Fade(nightAlpha, instant);
    }

    public void SunUp()
    {
        if (PermanentNight)
        {
            return;
        }
        Fade(0f, false);
    }

    public void SetPermanentNight()
    {
        PermanentNight = true;
        SunDown(false);
    }

    private void Fade(float alpha, bool instant)
    {
        if (overlay == null)
        {
            return;
        }
        overlay.DOKill();
        if (instant)
        {
            overlay.alpha = alpha;
            return;
        }
        // Unscaled, so the sun also moves while a prompt pauses the game.
        overlay.DOFade(alpha, fadeDuration).SetUpdate(true);
    }
}
