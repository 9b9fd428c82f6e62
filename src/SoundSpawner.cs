/*
 * Plays VariableSound instances by taking a randomized clip, pitch and volume from the sound and
 * applying them to a pooled AudioSource child. The three PlaySound overloads differ only in
 * position, volume scale and whether the sound's 3D flag is used. sources holds every source
 * created so far. lastSourceOfSound remembers which source each sound used last, so a sound that
 * must not restart can be found again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays variable sounds through a reusable set of audio sources below this object.
/// </summary>
public class SoundSpawner : GameObjectSingleton<SoundSpawner>
{
    private readonly List<AudioSource> sources = new List<AudioSource>();
    private readonly Dictionary<VariableSound, AudioSource> lastSourceOfSound = new Dictionary<VariableSound, AudioSource>();

    /// <summary>
    /// Plays the sound without position, at full 2D volume.
    /// </summary>
    public AudioSource PlaySound(VariableSound sound)
    {
        return Play(sound, Vector3.zero, 1f, false);
    }

    public AudioSource PlaySound(VariableSound sound, Vector3 position)
    {
        return Play(sound, position, 1f, sound.PlayIn3D);
    }

    public AudioSource PlaySound(VariableSound sound, Vector3 position, float volume)
    {
        // The volume argument multiplies the sound's own randomized volume: a randomized 0.8 with
        // volume 0.5 plays at 0.4.
        return Play(sound, position, volume, sound.PlayIn3D);
    }

    private AudioSource Play(VariableSound sound, Vector3 position, float volume, bool in3D)
    {
        // A sound that must not restart keeps playing on the source it already has.
        if (sound.DontRestartSoundOnPlay && lastSourceOfSound.TryGetValue(sound, out var playing) && playing != null && playing.isPlaying)
        {
            return playing;
        }
        var randomized = sound.GetNewSound();
        var source = FreeSource();
        source.transform.position = position;
        source.clip = randomized.clip;
        source.pitch = randomized.pitch;
        source.volume = randomized.volume * volume;
        // A spatial blend of 0 plays the source fully 2D, so position and range settings have no
        // audible effect in that case.
        source.spatialBlend = in3D ? 1f : 0f;
        source.minDistance = sound.MinimumRange;
        source.maxDistance = sound.MaximumRange;
        source.rolloffMode = sound.RolloffMode;
        source.Play();
        // This overwrites the earlier entry, so only the most recent source of each sound is
        // tracked.
        lastSourceOfSound[sound] = source;
        return source;
    }

    /// <summary>
    /// Returns the first existing source that is idle. A new child is created only when every
    /// source is busy, so the pool grows to the peak number of sounds playing at once and never
    /// shrinks. Destroyed sources are skipped but stay in the list.
    /// </summary>
    private AudioSource FreeSource()
    {
        foreach (var source in sources)
        {
            if (source != null && !source.isPlaying)
            {
                return source;
            }
        }
        var sourceObject = new GameObject("Sound");
        sourceObject.transform.SetParent(transform);
        var created = sourceObject.AddComponent<AudioSource>();
        created.playOnAwake = false;
        sources.Add(created);
        return created;
    }
}
