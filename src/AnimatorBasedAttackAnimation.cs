/*
 * Plays an attack by firing a cached animator trigger. It can also start an attack sound, but only
 * once the previous one has finished. After an optional delay it clears the trigger, so a trigger
 * that was never consumed does not fire a later transition.
 */
using DG.Tweening;
using UnityEngine;

public class AnimatorBasedAttackAnimation : MonoBehaviour, IAttackAnimation
{
    [SerializeField]
    private float resetDelay = -1f;

    private Animator animator;
    private int cachedAnimatorTriggerId;

    [SerializeField]
    private string triggerName;

    [SerializeField]
    private VariableSound attackSound = null;

    private AudioSource currentSound = null;
    private void Awake()
    {
        this.animator = this.GetComponent<Animator>();
        this.cachedAnimatorTriggerId = Animator.StringToHash(this.triggerName);
    }

    public void Play()
    {
        this.animator.SetTrigger(this.cachedAnimatorTriggerId);

        if (attackSound != null)
        {
            if (currentSound == null || !currentSound.isPlaying)
            {
                this.currentSound = GameObjectSingleton<AmbientSoundManager>.Instance.TryToPlaySound(attackSound);
            }
        }

        // The default -1 disables the delayed reset; any other value, including 0, schedules one.
        if (this.resetDelay != -1f)
        {
            DOVirtual.DelayedCall(this.resetDelay, delegate { this.animator.ResetTrigger(this.cachedAnimatorTriggerId); }, false);
        }
    }
}
