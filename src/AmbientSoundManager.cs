/*
 * Caps how many copies of each VariableSound play at once. Both public overloads go through the
 * private TryToPlaySound. It tracks the live AudioSources per sound, refuses or restarts when the
 * cap is reached, starts playback through the SoundSpawner singleton and schedules the source's
 * removal from tracking once the clip should have ended.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AmbientSoundManager : GameObjectSingleton<AmbientSoundManager> {
    protected override bool dontDestroyOnLoad => false;
    const int maxInstances = 5;

    SoundSpawner soundSpawner;
    Dictionary<VariableSound, List<AudioSource>> dict = new Dictionary<VariableSound, List<AudioSource>>();

    void Awake() {
        soundSpawner = GameObjectSingleton<SoundSpawner>.Instance;
    }
    
    public AudioSource TryToPlaySound(VariableSound sound, Vector3 pos) {
        return TryToPlaySound(sound, pos, (s, p) => soundSpawner.PlaySound(s, p));
    }

    public AudioSource TryToPlaySound(VariableSound sound) {
        return TryToPlaySound(sound, Vector3.zero, (s, p) => soundSpawner.PlaySound(s));
    }

    AudioSource TryToPlaySound(VariableSound sound, Vector3 pos, System.Func<VariableSound, Vector3, AudioSource> action) {
        if (dict.ContainsKey(sound)) {
            // The cap is the sound's ManagedMaxInstances, or 5 when that is 0.
            if (dict[sound].Count >= (sound.ManagedMaxInstances == 0 ? maxInstances : sound.ManagedMaxInstances)) {
                if (!sound.CanRestartInAmbientSoundManager) {
                    return null;
                }
                // The oldest tracked source is stopped and dropped to make room.
                FinishSound(sound, dict[sound][0], true);
            }
        } else {
            dict.Add(sound, new List<AudioSource>());
        }
        AudioSource soundSource = action(sound, pos);
        dict[sound].Add(soundSource);
                
        // Removal comes after clip length divided by pitch, plus 1%: a 2 s clip at pitch 0.5 is
        // dropped after 4.04 s.
        DOVirtual.DelayedCall(soundSource.clip.length / soundSource.pitch * 1.01f, () => FinishSound(sound, soundSource));

        return soundSource;
    }

    void FinishSound(VariableSound sound, AudioSource soundSource, bool fade = false) {
        if (soundSource != null) {
            // With fade set, the source stops at once. Otherwise a still-playing source fades over
            // the smaller of its played fraction of the clip and 0.25 s, then stops.
            if (fade) {
                soundSource.Stop();
            } else if(soundSource.isPlaying) {
                    
                soundSource.DOFade(0f, Mathf.Min(soundSource.time/soundSource.clip.length, 0.25f)).OnComplete(soundSource.Stop);
            }
        }
        // The tracking entry is removed even if the source was already destroyed.
        dict[sound].Remove(soundSource);
    }
}
