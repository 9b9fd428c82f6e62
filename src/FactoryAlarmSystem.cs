/*
 * Drives a factory alarm. Once started, it fills the final wave progress, plays a sound, pulses a
 * sprite and strengthens every linked spawner each tick interval until it is stopped.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class FactoryAlarmSystem : MonoBehaviour
{
    [SerializeField] private SpriteRenderer alarmRepresentation;
    [SerializeField] private float timeUntilAlarm;
    [SerializeField] private float alarmTickIntervall;
    [SerializeField] private ProgressBasedZombieSpawner[] spawners;
    [SerializeField] private AudioSource alarmAudio;
    private bool alarmOn = false;
    private Tween alarmTween;
    public bool AlarmOn
    {
        get => alarmOn;
        set => alarmOn = value;
    }

    private void Start()
    {
        if (spawners.Length == 0)
        {
            // With no spawners assigned in the inspector, it falls back to every spawner under the
            // parent object.
            spawners = transform.parent.GetComponentsInChildren<ProgressBasedZombieSpawner>();
        }
    }
    public void WaitForAlarm(float alarmTime)
    {
        // SetUpdate(false) runs the delay on scaled time. The tween is stored so that StopAlarm
        // can cancel an alarm that is still pending.
        alarmTween = DOVirtual.DelayedCall(alarmTime, () => StartAlarm()).SetUpdate(false);
    }
    public void StartAlarm()
    {
        AlarmOn = true;
        // The cast needs DayProgress to be a FinalWaveProgress; otherwise progress is null.
        var progress = RAGameManager.FindInstance().DayProgress as FinalWaveProgress;
        progress.SetProgress(1f);
        alarmAudio.Play();
        StartCoroutine(alarmTick());
        alarmRepresentation.gameObject.SetActive(true);
        alarmRepresentation.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }
    public void StopAlarm()
    {
        alarmTween?.Kill();
        AlarmOn = false;
        alarmAudio.Stop();
        alarmRepresentation.gameObject.SetActive(false);
    }
    IEnumerator alarmTick()
    {
        while (AlarmOn)
        {
            yield return new WaitForSeconds(alarmTickIntervall);
            foreach (var item in spawners)
            {
                item.StrengthenWave();
            }
        }
    }
}
