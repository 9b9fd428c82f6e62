/*
 * Blocks the trigger on the same object while the pause menu is open, driven by the menu's
 * OnOpenStateChanged event.
 */
using System.Collections;
using UnityEngine;

public class ControllerPauseMenuRestriction : MonoBehaviour
{
    private AbstractControllerTrigger trigger;
    private PauseMenu pauseMenu;
    private bool ignoring;

    private void Start() {
        trigger = GetComponent<AbstractControllerTrigger>();
        StartCoroutine(FindPauseMenu());
    }

    private void OnDestroy()
    {
        if (pauseMenu != null)
        {
            pauseMenu.OnOpenStateChanged -= OnOpenStateChanged;
        }
    }

    /// <summary>
    /// Looks for a PauseMenu every half second until one exists, then subscribes once and stops;
    /// the trigger is not blocked by this component until then.
    /// </summary>
    private IEnumerator FindPauseMenu() {
        var delay = new WaitForSeconds(0.5f);
        while (true) {
            pauseMenu = FindObjectOfType<PauseMenu>();
            if (pauseMenu != null) {
                pauseMenu.OnOpenStateChanged += OnOpenStateChanged;
                yield break;
            }
            yield return delay;
        }
    }

    /// <summary>
    /// Adding to and removing from the set are idempotent, so repeated open or close events leave
    /// the block state correct.
    /// </summary>
    private void OnOpenStateChanged(bool expanded) {
        if (expanded) {
            trigger.IgnoreInputRequests.Add(this);
        } else {
            trigger.IgnoreInputRequests.Remove(this);
        }
    }
}
