/*
 * While enabled, grows the effect radius of an IEffectRadius component from startValue to endValue
 * over growDuration. When that time is reached, it disables itself, and OnDisable then restores
 * the radius the component had when this one was enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class GrowPulsingAreaOfEffect : MonoBehaviour
{
    [SerializeField]
    private MonoBehaviour areaOfEffect;

    private IEffectRadius effectRadiusProvider;

    [SerializeField]
    private float growDuration;

    [SerializeField]
    private float startValue;

    [SerializeField]
    private float endValue;

    private float startTime;
    private float initialRadius;

    private void OnEnable()
    {
        // Looks up the interface on the game object of the referenced component.
        areaOfEffect.TryGetComponent(out effectRadiusProvider);
        initialRadius   = effectRadiusProvider.EffectRadius;
        startTime = Time.time;
    }

    private void OnDisable()
    {
        effectRadiusProvider.EffectRadius = initialRadius;
    }

    private void Update()
    {
        var passedTime = Time.time - startTime;
        // Lerp clamps t to 0..1, so halfway through, the radius is the midpoint, and it never
        // passes endValue.
        effectRadiusProvider.EffectRadius = Mathf.Lerp(startValue, endValue, passedTime / growDuration);

        if (passedTime >= growDuration) enabled = false;
    }
}
