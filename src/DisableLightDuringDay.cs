/*
 * Switches a set of 2D lights on and off as LightManager raises its activate and deactivate
 * events, and sets the right state when the object wakes. Turning the lights on grows each light's
 * radii from zero back to their current values over fadeInDuration. Only when that growth finishes
 * are the AnimateLightRadius components on those lights started or stopped. Turning the lights off
 * stops their flashing at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using DG.Tweening;

public class DisableLightDuringDay : MonoBehaviour
{
    private FinalWaveController finalWaveController;
    private LightManager lightManager;

    [SerializeField]
    private Light2D[] lightComponents;

    private List<AnimateLightRadius> lightRadiusAnimators = new List<AnimateLightRadius>();
    private float fadeInDuration = 4f;

    private void Awake()
    {
        // If no lights are assigned in the inspector, every Light2D in the children is used.
        if (lightComponents.Length == 0)
        {
            lightComponents = GetComponentsInChildren<Light2D>();
        }

        lightManager = GameObjectSingleton<LightManager>.Instance;

        if (lightManager == null)
        {
            // Without a LightManager nothing is subscribed and the lights keep their scene state.
            return;
        }

        lightManager.LightActivated += EnableLights;
        lightManager.LightDeactivated += DisableLights;

        foreach (Light2D light in lightComponents)
        {
            // Only animators on the same GameObject as a listed light are collected.
            AnimateLightRadius animateLightRadius = light.GetComponent<AnimateLightRadius>();
            if (animateLightRadius != null)
            {
                lightRadiusAnimators.Add(animateLightRadius);
            }
        }

        if (!lightManager.LightShouldBeActive())
        {
            DisableLights();
            return;
        }

        // If all lights are already on, no fade plays. A single disabled light is enough to rerun
        // the fade for all of them.
        if (lightComponents.Any((Light2D t) => !t.enabled))
        {
            EnableLights();
        }
    }

    private void EnableInFactory(AbstractFactoryEventRoom room)
    {
        EnableLights();
    }

    private void OnDestroy()
    {
        if (lightManager != null)
            lightManager.LightActivated -= EnableLights;

        if (lightManager != null)
            lightManager.LightDeactivated -= DisableLights;
    }

    private void DisableLights()
    {
        foreach (Light2D light in lightComponents)
        {
            if (light != null)
            {
                light.enabled = false;
            }
        }

        foreach (AnimateLightRadius animator in lightRadiusAnimators)
        {
            if (animator != null)
            {
                animator.StopFlash();
            }
        }
    }

    private void EnableLights()
    {
        foreach (var light in lightComponents)
        {
            if (light != null)
            {
                light.enabled = true;
            }
            else
            {
                continue;
            }

            // The current radii become the fade target. A light with inner radius 1 and outer
            // radius 3 drops to 0, then grows back to 1 and 3 over 4 seconds.
            float desiredInnerRadius = light.pointLightInnerRadius;
            float desiredOuterRadius = light.pointLightOuterRadius;

            light.pointLightInnerRadius = 0f;
            light.pointLightOuterRadius = 0f;

            DOTween.To(() => light.pointLightOuterRadius, x => light.pointLightOuterRadius = x, desiredOuterRadius, fadeInDuration);
            // Only the inner tween's completion triggers the animators, and it does so once per
            // light.
            DOTween.To(() => light.pointLightInnerRadius, x => light.pointLightInnerRadius = x, desiredInnerRadius, fadeInDuration).OnComplete(() =>
            {
                enableAnimators();
            });
        }
    }

    private void enableAnimators()
    {
        foreach (AnimateLightRadius animator in lightRadiusAnimators)
        {
            if (animator != null)
            {
                if (animator.AutoStart)
                {
                    animator.StartFlash();
                }
                else
                {
                    animator.StopFlash();
                }
            }
        }
    }
}
