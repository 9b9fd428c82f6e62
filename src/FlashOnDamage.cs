/*
 * Tints the sprite briefly when the sibling damagable takes nonzero damage, choosing the colour by
 * damage type: yellow for fire, green for poison and red otherwise. Start subscribes to the damage
 * event and OnDestroy removes the subscription.
 */
using DG.Tweening;
using UnityEngine;

public class FlashOnDamage : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    private IDamagable myDamagable;

    private void Start()
    {
        this.myDamagable = this.GetComponent<IDamagable>();

        if (this.myDamagable != null)
        {
            this.myDamagable.ReceivedDamage += this.TakeDamage;
        }
    }

    private void OnDestroy()
    {
        if (this.myDamagable != null)
        {
            this.myDamagable.ReceivedDamage -= this.TakeDamage;
        }
    }

    private void TakeDamage(IDamagable damagable, Damage damage)
    {
        if (damage.damage == 0f)
        {
            return;
        }

        Color color = Color.red;
        switch (damage.damageType)
        {
            case DamageType.Fire:
                color = Color.yellow;
                break;

            case DamageType.Poison:
                color = Color.green;
                break;

            case DamageType.Normal:
                color = Color.red;
                break;

            default:
                break;
        }

        this.blinkColor(color);
    }
    Tween blinkTween;
    bool blinking;

    private void blinkColor(Color color)
    {
        // Hits that arrive while a blink is running are ignored, so a new colour never interrupts
        // it; blinking clears only when the tween completes.
        if (!blinking)
        {
            blinking = true;
            blinkTween?.Kill();
            // Two yoyo loops of 0.125 s tint the sprite and return it, about 0.25 s in total.
            blinkTween = spriteRenderer.DOBlendableColor(color, 0.125f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Flash).OnComplete(() => blinking = false);
        }
    }
}
