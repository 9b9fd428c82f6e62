/*
 * Runs a damage hazard in an endless on/off cycle driven by DOTween delayed calls. StartSprinkler
 * turns damage, sound and particles on and schedules StopSprinkler after activeTime. StopSprinkler
 * turns them off and schedules StartSprinkler after cooldownTime.
 */
using DG.Tweening;
using UnityEngine;

public class PoisonSprinklerHazard : MonoBehaviour
{
    [SerializeField]
    private float activeTime;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private float cooldownTime;

    [SerializeField]
    private ApplyDamageWhileActive damageArea;

    [SerializeField]
    private GameObject particleEffect;

    private Tween activeTween;

    private void Start()
    {
        StartSprinkler();
    }

    private void OnDestroy()
    {
        // Kills the pending delayed call so neither method fires against this destroyed object.
        activeTween?.Kill();
    }

    public void StartSprinkler()
    {
        damageArea.IsActive = true;
        audioSource.Play();
        particleEffect.SetActive(true);
        activeTween = DOVirtual.DelayedCall(activeTime, StopSprinkler);
    }

    public void StopSprinkler()
    {
        damageArea.IsActive = false;
        audioSource.Stop();
        particleEffect.SetActive(false);
        activeTween = DOVirtual.DelayedCall(cooldownTime, StartSprinkler);
    }
}
