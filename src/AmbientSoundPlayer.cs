/*
 * While enabled, repeatedly plays an ambient sound at this object's position after a random delay.
 * Playback goes through the AmbientSoundManager, so per-sound caps apply. Taking damage stops the
 * current sound and restarts the wait. One tween field holds whichever delay is pending, either
 * the gap before the next sound or the time until the current one ends, and it is killed on
 * disable and destroy.
 */
using DG.Tweening;
using UnityEngine;
// ReSharper disable once CheckNamespace

public sealed class AmbientSoundPlayer : MonoBehaviour {
    [SerializeField] VariableSound ambientSound;
    [SerializeField] float maxDelayBetweenSounds;
    [SerializeField] float minDelayBetweenSounds;

    AudioSource playingSource;
    IDamagable damagable;
    AmbientSoundManager soundManager;
    Transform myTransform;
    Tween tween;

    void Start() {
        myTransform = transform;
        soundManager = GameObjectSingleton<AmbientSoundManager>.Instance;
        damagable = GetComponent<IDamagable>();
        if (damagable != null) {
            damagable.ReceivedDamage += TakeDamage;
        }
    }

    void OnDestroy() {
        tween?.Kill();
        if (damagable != null) {
            damagable.ReceivedDamage -= TakeDamage;
        }
    }

    void OnEnable() {
        WaitForASound();
    }

    void OnDisable() {
        tween?.Kill();
    }

    public void TakeDamage(IDamagable damagable, Damage amount) {
        Interrupt();
    }

    void WaitForASound() {
        // Each wait draws a fresh random delay between the configured bounds.
        float t = Random.Range(minDelayBetweenSounds, maxDelayBetweenSounds);
        tween?.Kill();
        tween = DOVirtual.DelayedCall(t, MakeASound);
    }

    void MakeASound() {
        // Unity's destroyed-object check stops a callback that fires after destruction.
        if(this == null) {
            return; // Just to be safe.
        }

        playingSource = soundManager.TryToPlaySound(ambientSound, myTransform.position);
        if (playingSource == null) {
            // A refusal from the manager's cap just schedules another random wait.
            WaitForASound();
            return;
        }
        float soundLength = playingSource.clip.length;
        tween?.Kill();
        tween = DOVirtual.DelayedCall(soundLength, WaitForASound);
    }

    public void Interrupt() {
        if (playingSource != null) {
            playingSource.Stop();
        }
        tween?.Kill();
        // On an inactive object no wait is scheduled, since OnEnable starts one when it becomes
        // active again.
        if (gameObject.activeInHierarchy) {
            WaitForASound();
        }
    }
}
