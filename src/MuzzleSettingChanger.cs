/*
 * Keeps a muzzle Light2D in step with the parent character's weapon. Start subscribes to
 * WeaponChanged and applies the current weapon once. OnDestroy unsubscribes. Each change copies
 * the weapon's MuzzleSetting into the light and the radius animator.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class MuzzleSettingChanger : MonoBehaviour
{
    [SerializeField] Light2D light;
    [SerializeField] AnimateLightRadius lightAnimator;

    CharacterBehaviour character;

    void Start()
    {
        character = GetComponentInParent<CharacterBehaviour>();

        character.Character.Stats.WeaponChanged += this.onWeaponChanged;

        // The initial call covers the weapon already equipped, since the event fires only on later
        // changes.
        this.onWeaponChanged(character.Character.Stats.WeaponItemSlot);
    }

    void OnDestroy()
    {
        if (character != null && character.Character != null)
        {
            character.Character.Stats.WeaponChanged -= this.onWeaponChanged;
        }
    }

    void onWeaponChanged(WeaponInstance weapon)
    {
        // A null weapon or a weapon without a muzzle light sets the outer radius to 0. A missing
        // setting leaves the light exactly as it was.
        if (weapon == null)
        {
            light.pointLightOuterRadius = 0;
            return;
        }
        var data = weapon.WeaponType.WeaponInformation;

        if (!data.UseMuzzleLight)
        {
            light.pointLightOuterRadius = 0;
            return;
        }

        if (data.MuzzleSetting == null)
        {
            return;
        }

        var setting = data.MuzzleSetting;
       
        light.color = setting.LightColor;
        light.pointLightInnerAngle = setting.InnerAngle;
        light.pointLightOuterAngle = setting.OuterAngle;
        light.pointLightInnerRadius = setting.InnerRadius;
        light.pointLightOuterRadius = setting.OuterRadius;
        lightAnimator.CycleDuration = setting.Duration;
        lightAnimator.MinOuterDistance = setting.OuterRadius;
        // The outer radius is set back to 0 after copying. The configured outer radius remains
        // only in lightAnimator.MinOuterDistance.
        light.pointLightOuterRadius = 0;
    }
}
