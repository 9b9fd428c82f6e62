/*
 * Immutable result of one sound roll: the chosen clip plus the pitch and volume to play it at.
 */
using System;
using UnityEngine;

[Serializable]
public struct RandomizedSound
{
    public readonly AudioClip clip;
    public readonly float pitch;
    public readonly float volume;

    public RandomizedSound(AudioClip clip, float pitch, float volume)
    {
        this.clip = clip;
        this.pitch = pitch;
        this.volume = volume;
    }
}
