/*
 * Explode works out a direction, using the hit direction or a random one when it is zero, and
 * fires the preset's pixel explosion in a cone around it. When asked, it also builds a separate
 * corpse object that copies the renderer's look. The corpse is slid along the hit, held for a
 * while, faded, and destroyed. Without a preset the corpse still appears, using fallbacks of a 3 s
 * stay, a 1 s fade and a 0.5 push.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Makes an enemy burst into pixels when hit hard or killed, and on death leaves a corpse copy of
/// its sprite that is pushed along the hit, lies for a while and fades out.
/// </summary>
public class DeathGoreEffect : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private DeathGorePreset gorePreset;

    public SpriteRenderer SpriteRenderer
    {
        get => spriteRenderer;
        set => spriteRenderer = value;
    }

    public DeathGorePreset GorePreset
    {
        get => gorePreset;
        set => gorePreset = value;
    }

    /// <summary>
    /// Raised with the corpse copy right after it is created, and again when it has faded out and
    /// is about to be destroyed.
    /// </summary>
    public event Action<SpriteRenderer> OnCloneCreated;
    /// <summary>
    /// Paired with OnCloneCreated, so a listener can release whatever it attached to the clone.
    /// </summary>
    public event Action<SpriteRenderer> OnCloneFadedOut;

    public bool WouldBeVisible
    {
        get
        {
            var sr = findRenderer();
            return sr != null && sr.isVisible;
        }
    }

    private SpriteRenderer findRenderer()
    {
        // When none is assigned, the first child renderer found is cached for later calls.
        if (spriteRenderer == null)
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        return spriteRenderer;
    }

    public void Explode(Damage damage, bool leaveCorpse)
    {
        var sr = findRenderer();
        if (sr == null)
            return;

        var position = sr.transform.position;
        Vector3 direction = damage.direction.sqrMagnitude > 0f ? damage.direction.normalized : (Vector3) UnityEngine.Random.insideUnitCircle.normalized;

        if (gorePreset != null && gorePreset.PixelExplosion != null)
        {
            // For a hit pointing straight up the angle is 90°. With an ExplosionSpread of 60 the
            // cone runs from 60° to 120°.
            var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            var spread = gorePreset.ExplosionSpread * 0.5f;
            // Critical hits pass 1.5 instead of 1 as the last argument.
            gorePreset.PixelExplosion.Explode(position, angle - spread, angle + spread, damage.isCrit ? 1.5f : 1f);
        }

        if (leaveCorpse)
            createCorpse(sr, position, direction, damage.isCrit);
    }

    private void createCorpse(SpriteRenderer source, Vector3 position, Vector3 direction, bool crit)
    {
        var stay = gorePreset != null ? gorePreset.CorpseStayDuration : 3f;
        var fade = gorePreset != null ? gorePreset.CorpseFadeDuration : 1f;
        // The preset's push is multiplied on crits. For example, PushDistance 0.4 with
        // CritPushMultiplier 2 gives 0.8.
        var push = gorePreset != null ? gorePreset.PushDistance * (crit ? gorePreset.CritPushMultiplier : 1f) : 0.5f;

        // A standalone object with no parent, so the corpse outlives the enemy it came from.
        var corpseObject = new GameObject(name + " Corpse");
        corpseObject.transform.position = position;
        var clone = corpseObject.AddComponent<SpriteRenderer>();
        var corpseSprites = gorePreset != null ? gorePreset.CorpseSprites : null;
        clone.sprite = corpseSprites != null && corpseSprites.Length > 0
            ? corpseSprites[UnityEngine.Random.Range(0, corpseSprites.Length)]
            : source.sprite;
        clone.flipX = source.flipX;
        clone.sortingLayerID = source.sortingLayerID;
        clone.sortingOrder = source.sortingOrder;
        // With a preset the corpse always takes CorpseTint and not the source colour.
        clone.color = gorePreset != null ? gorePreset.CorpseTint : source.color;

        OnCloneCreated?.Invoke(clone);

        corpseObject.transform.DOMove(position + direction * push, 0.25f).SetEase(Ease.OutQuad);
        // The false argument makes the delay run on scaled time, so a paused game also pauses the
        // corpse timer.
        DOVirtual.DelayedCall(stay, () =>
        {
            // Covers a corpse renderer destroyed by something else during the stay.
            if (clone == null)
                return;
            clone.DOFade(0f, fade).OnComplete(() =>
            {
                OnCloneFadedOut?.Invoke(clone);
                Destroy(corpseObject);
            });
        }, false);
    }
}
