using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows an emote sprite above a character for a moment; new emotes wait for a cooldown unless
/// forced.
/// </summary>
public class EmoteController : MonoBehaviour
{
    [SerializeField] private SpriteRenderer emoteRenderer;
    [SerializeField] private EmoteMapping[] emotes = new EmoteMapping[0];
    [SerializeField] private float displayDuration = 1.5f;
    [SerializeField] private float cooldown = 3f;

    private float lastDisplayTime = float.MinValue;
    private Tween displayTween;

    public bool IsDisplaying { get; private set; }

    private void Awake()
    {
        emoteRenderer.enabled = false;
    }

    private void OnDestroy()
    {
        displayTween?.Kill();
    }

    /// <summary>
    /// Returns false when the emote has no sprite, or when another emote shows or the cooldown
    /// runs and force is not set. The emote appears after the delay.
    /// </summary>
    public bool TryToDisplayEmote(Emote emote, bool force = false, float delay = 0f)
    {
        if (!force && (IsDisplaying || Time.time < lastDisplayTime + cooldown))
        {
            return false;
        }

        Sprite sprite = spriteFor(emote);
        if (sprite == null)
        {
            return false;
        }

        displayTween?.Kill();
        IsDisplaying = true;
        lastDisplayTime = Time.time + delay;
        displayTween = DOVirtual.DelayedCall(delay, () =>
        {
            emoteRenderer.sprite = sprite;
            emoteRenderer.enabled = true;
            displayTween = DOVirtual.DelayedCall(displayDuration, hide, false);
        }, false);
        return true;
    }

    private void hide()
    {
        emoteRenderer.enabled = false;
        IsDisplaying = false;
    }

    private Sprite spriteFor(Emote emote)
    {
        foreach (EmoteMapping mapping in emotes)
        {
            if (mapping.emoteKey != emote)
            {
                continue;
            }

            if (mapping.sprites != null && mapping.sprites.Length > 0)
            {
                return mapping.sprites[Random.Range(0, mapping.sprites.Length)];
            }

            return mapping.sprite;
        }

        return null;
    }
}
