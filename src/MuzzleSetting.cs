/*
 * Holds the light settings for a weapon's muzzle flash: colour, inner and outer radius and angle,
 * and animation duration. Every value is a serialized field exposed through a read-write property.
 * MuzzleSettingChanger copies these values into a Light2D and its radius animator.
 */
using UnityEngine;

public class MuzzleSetting : ScriptableObject
{
    [SerializeField] Color lightColor;
    [SerializeField] float innerRadius;
    [SerializeField] float outerRadius;
    [SerializeField] float duration;
    [SerializeField] float innerAngle;
    [SerializeField] float outerAngle;

    public float OuterRadius { get => outerRadius; set => outerRadius = value; }
    public float InnerRadius { get => innerRadius; set => innerRadius = value; }
    public Color LightColor { get => lightColor; set => lightColor = value; }
    public float OuterAngle { get => outerAngle; set => outerAngle = value; }
    public float InnerAngle { get => innerAngle; set => innerAngle = value; }
    public float Duration { get => duration; set => duration = value; }
}
