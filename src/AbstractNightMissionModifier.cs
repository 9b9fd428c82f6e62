/*
 * Defines the base asset for a night-mission modifier: a start check, an info text, an icon, and
 * apply and revert hooks.
 */
using UnityEngine;

public abstract class AbstractNightMissionModifier : ScriptableObject
{
    public abstract bool CanStartMission { get; }
    public Sprite Icon;
    public abstract string GetInfo { get; }

    public abstract void ApplyModifier();
    public abstract void RevertModifier();
}
