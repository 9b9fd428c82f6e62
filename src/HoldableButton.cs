/*
 * Makes a Button on the same GameObject auto-repeat. Pressing fires onClick once right away,
 * holding keeps firing it at a shrinking interval, and releasing stops the repeat. Both pointer
 * handlers are added through an EventTrigger created in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class HoldableButton : MonoBehaviour
{

    [SerializeField] private float startInterval = 1f;
    [SerializeField] private float minInterval = 0.1f;

    private float currentInterval;
    private Button myButton;

    private void Awake()
    {

        myButton = GetComponent<Button>();

        // Add event triggers to buttons

        var eventTrigger = myButton.gameObject.AddComponent<EventTrigger>();

        var downEntry = new EventTrigger.Entry();
        downEntry.eventID = EventTriggerType.PointerDown;
        downEntry.callback.AddListener((d) =>
        {
            // A non-interactable button gets neither the immediate click nor the repeat.
            if (!myButton.IsInteractable()) return;
            myButton.onClick.Invoke();
            startAutoClick();
        });

        eventTrigger.triggers.Add(downEntry);

        var upEntry = new EventTrigger.Entry();
        upEntry.eventID = EventTriggerType.PointerUp;
        upEntry.callback.AddListener((d) =>
        {
            // The Button is switched off for 0.01 s so that its own click, which follows
            // pointer-up, does not call onClick a second time.
            myButton.enabled = false;
            currentInterval = 0;
            StopAllCoroutines();

            DOVirtual.DelayedCall (.01f, () => {
                myButton.enabled = true;
            });
        });

        eventTrigger.triggers.Add(upEntry);
    }

    private void startAutoClick()
    {
        currentInterval = startInterval;
        StartCoroutine(autoClickRoutine());
    }

    private IEnumerator autoClickRoutine()
    {

        while(true)
        {

            yield return new WaitForSeconds(currentInterval);

            myButton.onClick.Invoke();
            // Each wait is 75% of the last, floored at minInterval. With the defaults the waits
            // run 1, 0.75, 0.5625, 0.42, 0.32, 0.24, 0.18, 0.13, 0.10 s, and from the tenth wait
            // on they are 0.1 s.
            currentInterval = Mathf.Max(minInterval, currentInterval * 0.75f);
        }
    }
}
