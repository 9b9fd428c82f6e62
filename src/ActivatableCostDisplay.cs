/*
 * Shows the parent EventBasedActivatable's parts cost in an animated popup. When the activatable
 * reports it is ready, the popup shows for three seconds. A cooldown start or that timeout hides
 * it and clears the activatable's ReadyToActivate flag. The cost text is refreshed at start and at
 * each wave start, with the wave argument ignored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ActivatableCostDisplay : MonoBehaviour {
    readonly int popupAnimId = Animator.StringToHash("visible");

    EventBasedActivatable activatable;
    Animator animator;
    RAGameManager gameManager;
    [SerializeField] GameObject partsIcon;
    [SerializeField] Text partsText;

    void Start() {
        animator = GetComponent<Animator>();
        gameManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<RAGameManager>();
        gameManager.WaveStarted += UpdateCost;
        activatable = GetComponentInParent<EventBasedActivatable>();
        activatable.OnReadyToActivate += ShowPopup;
        activatable.OnCoolDownStarted += LockActivatable;
        // Begins hidden and not ready, before any event arrives.
        LockActivatable(0);
        UpdateCost(0);
    }

    void OnDestroy() {
        if (gameManager != null) {
            gameManager.WaveStarted -= UpdateCost;
        }
        if (activatable == null) {
            return;
        }
        activatable.OnReadyToActivate -= ShowPopup;
        activatable.OnCoolDownStarted -= LockActivatable;
    }

    public void UpdateCost(int i) {
        partsText.text = NumberToString.Format(activatable.Cost.Parts);
        // A cost of zero parts hides both the number and its icon.
        partsText.gameObject.SetActive(activatable.Cost.Parts != 0);
        partsIcon.SetActive(activatable.Cost.Parts != 0);
    }
    
    public void ShowPopup() {
        // A repeated ready event restarts the three-second timer instead of stacking timers.
        StopAllCoroutines();
        StartCoroutine(PopupRoutine());
    }

    public void LockActivatable(float f) {
        // Stopping the popup coroutine keeps a pending timeout from acting after the lock.
        StopAllCoroutines();
        animator.SetBool(popupAnimId, false);
        activatable.ReadyToActivate = false;
    }

    IEnumerator PopupRoutine() {
        animator.SetBool(popupAnimId, true);
        yield return new WaitForSeconds(3f);
        animator.SetBool(popupAnimId, false);
        LockActivatable(0);
    }
}
