/*
 * Shows a radial fill on this Image while the parent EventBasedActivatable cools down. Each
 * OnCoolDownStarted event restarts a coroutine that drains the fill from full to empty over the
 * given time, then hides the image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ActivatableCooldownCircle : MonoBehaviour {
    EventBasedActivatable activatable;
    Image image;

    void Start() {
        image = GetComponent<Image>();
        image.enabled = false;
        activatable = GetComponentInParent<EventBasedActivatable>();
        if (activatable != null) {
            activatable.OnCoolDownStarted += StartCooldown;
        }
    }
    
    void OnDestroy() {
        if (activatable != null) {
            activatable.OnCoolDownStarted -= StartCooldown;
        }
    }
    
    void StartCooldown(float time) {
        // A new cooldown replaces the running one, so two loops never write the fill at once.
        StopAllCoroutines();
        StartCoroutine(CooldownRoutine(time));
    }

    IEnumerator CooldownRoutine(float maxTime) {
        image.enabled = true;
        float timepassed = 0;
        float value = 0;
        // A maxTime of zero or less skips the loop, so the image is hidden again at once.
        while (timepassed < maxTime) {
            // Fill is 1 − elapsed/maxTime: 1.5 s into a 6 s cooldown gives 0.75.
            value = -Mathf.Clamp01(timepassed / maxTime) + 1;
            image.fillAmount = value;
            timepassed += Time.deltaTime;
            yield return null;
        }

        image.enabled = false;
    }
}
