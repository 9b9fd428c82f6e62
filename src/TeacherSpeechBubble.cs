/*
 * A speech bubble that types text out character by character while looping a talking sound. Say
 * stores the text and an optional callback and asks the base bubble to expand;
 * ApplyCachedInformation starts the typing tween and the sound loop. StopTalking runs the stored
 * callback and ends the loop, so the callback fires when typing ends, when a new Say interrupts,
 * or when the bubble closes.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TeacherSpeechBubble : AbstractInfoBubble
{
    [SerializeField] private TextMeshProUGUI textField;
    [SerializeField] private float timePerChar = 0.03f;
    [SerializeField] private VariableSound speechSound;

    [SerializeField] private Color buttonsColor;

    private bool talking;
    private string cachedSaying;
    private Action cachedCallback;
    private SoundSpawner soundSpawner;
    private Coroutine talkingRoutine;
    private AudioSource currentAudioSource;
    private Tween textTween;

    protected override void Awake()
    {
        base.Awake();
        soundSpawner = GameObjectSingleton<SoundSpawner>.Instance;
    }

    public void Say(string toSay, Action callback = null)
    {
        // Stopping first runs the callback of any line still being spoken before it is replaced.
        StopTalking();
        cachedCallback = callback;
        cachedSaying = toSay;
        TryToExpand();
    }

    public override void ApplyCachedInformation()
    {
        talking = true;
        talkingRoutine = StartCoroutine(TalkingSoundRoutine());
        textTween?.Kill();
        textField.text = "";
        // Typing time grows with length: 100 characters at 0.03 seconds each take 3 seconds.
        // SetUpdate(true) keeps the tween running while time scale is zero.
        textTween = textField.DOText(cachedSaying, timePerChar * cachedSaying.Length).SetEase(Ease.Linear)
            .SetUpdate(true)
            .OnComplete(() =>
            {
                StopTalking();
                // Cleared after StopTalking has run it, so a later stop does not call it a second
                // time.
                cachedCallback = null;
            });
    }

    private void StopTalking()
    {
        if (cachedCallback != null)
        {
            cachedCallback();
        }

        talking = false;
    }

    private IEnumerator TalkingSoundRoutine()
    {
        while (talking)
        {
            var audioSource = soundSpawner.PlaySound(speechSound);
            currentAudioSource = audioSource;
            // Waits one clip length in real time, so once talking turns false the loop ends after
            // the current clip unless the coroutine is stopped first.
            yield return new WaitForSecondsRealtime(audioSource.clip.length);
        }
    }

    protected override void OnClose()
    {
        StopTalking();
        cachedCallback = null;
        if (currentAudioSource != null)
        {
            currentAudioSource.Stop();
        }

        if (talkingRoutine != null)
        {
            StopCoroutine(talkingRoutine);
        }
        textTween?.Kill();
    }
}
