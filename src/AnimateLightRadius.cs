using DG.Tweening;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

/// <summary>
/// Lets a 2D light's outer radius flash between its own size and a factor of it.
/// </summary>
[RequireComponent(typeof(Light2D))]
public class AnimateLightRadius : MonoBehaviour
{
    [SerializeField]
    private bool autoStart = true;

    [SerializeField]
    private float radiusFactor = 1.2f;

    [SerializeField]
    private float duration = 0.5f;

    private Light2D light2D;
    private float baseRadius;
    private Tween flash;

    public bool AutoStart => autoStart;

    private void Awake()
    {
        light2D = GetComponent<Light2D>();
    }

    /// <summary>
    /// Starts the flash; a flash already running keeps going.
    /// </summary>
    public void StartFlash()
    {
        if (flash != null && flash.IsActive())
        {
            return;
        }
        baseRadius = light2D.pointLightOuterRadius;
        flash = DOTween.To(() => light2D.pointLightOuterRadius, x => light2D.pointLightOuterRadius = x, baseRadius * radiusFactor, duration)
            .SetLoops(-1, LoopType.Yoyo)
            .SetTarget(this);
    }

    public void StopFlash()
    {
        if (flash == null || !flash.IsActive())
        {
            return;
        }
        flash.Kill();
        flash = null;
        light2D.pointLightOuterRadius = baseRadius;
    }
}
