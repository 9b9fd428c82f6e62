/*
 * Turns on the object's Animator after a random delay of zero to maxDelay seconds, optionally
 * forcing its culling mode first, then removes this component.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class EnableAnimatorAfterDelay : MonoBehaviour
{
    [SerializeField]private float            maxDelay = 1.5f;
    [SerializeField] private bool forceCullMode;
    [ShowIf("forceCullMode",true)]
    [SerializeField]private AnimatorCullingMode cullMode;

    private Tween tween;

    private Animator animator;

    void Start()
    {
        animator = this.GetComponent<Animator>();

        float delay = Random.Range(0, maxDelay);

        // Passing false keeps the delay on scaled time, so a timeScale of 0 holds it back.
        tween = DOVirtual.DelayedCall(delay, () => EnableAnimator(), false);
    }

    void OnDestroy()
    {
        // Kills the pending call when the object goes away first, so EnableAnimator does not run
        // afterwards.
        tween?.Kill(false);
    }

    void EnableAnimator()
    {
        if (animator == null)
        {
            Destroy(this);
            return;
        }

        if (forceCullMode)
        {
            animator.cullingMode = cullMode;
        }

        animator.enabled = true;
        Destroy(this);
    }
}
