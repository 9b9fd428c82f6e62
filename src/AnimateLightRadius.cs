using DG.Tweening;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

/// <summary>
/// Lets a 2D light's outer radius flash between a minimum and a maximum distance.
/// </summary>
[RequireComponent(typeof(Light2D))]
public class AnimateLightRadius : MonoBehaviour
{
    [SerializeField]
    private bool autoStart = true;

    [SerializeField]
    private float cycleDuration = 1f;

    [SerializeField]
    private float minOuterDistance = -1f;

    [SerializeField]
    private float maxOuterDistance = -1f;

    private Light2D light2D;
    private Tween flash;

    public bool AutoStart => autoStart;

    public float CycleDuration
    {
        get => cycleDuration;
        set => cycleDuration = value;
    }

    public float MinOuterDistance
    {
        get => minOuterDistance;
        set => minOuterDistance = value;
    }

    private void Awake()
    {
        light2D = GetComponent<Light2D>();
        if (minOuterDistance < 0f)
        {
            minOuterDistance = light2D.pointLightOuterRadius;
        }
        if (maxOuterDistance < 0f)
        {
            maxOuterDistance = minOuterDistance * 1.2f;
        }
    }

    /// <summary>
    /// Starts the flash, one cycle going out to the maximum and back; a flash already running keeps going.
    /// </summary>
    public void StartFlash()
    {
        if (flash != null && flash.IsActive())
        {
            return;
        }
        light2D.pointLightOuterRadius = minOuterDistance;
        flash = DOTween.To(() => light2D.pointLightOuterRadius, x => light2D.pointLightOuterRadius = x, maxOuterDistance, cycleDuration * 0.5f)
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
        light2D.pointLightOuterRadius = minOuterDistance;
    }
}
