/*
 * Removes the PerspectiveSortOrder components from static child objects once a wave is about to
 * start. The game manager's BeforeWaveStart event triggers the cleanup. The handler is subscribed
 * in Awake and unsubscribed in OnDestroy, so a destroyed object receives no more wave events.
 */
using System.Linq;
using DG.Tweening;
using Evrivik;
using UnityEngine;

public class AddPerspectiveCleanupBeforeWaveStart : MonoBehaviour
{
    private RAGameManager gameManager;

    private void Awake()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.BeforeWaveStart += OnBeforeWaveStart;
        }
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.BeforeWaveStart -= OnBeforeWaveStart;
        }
    }

    private void OnBeforeWaveStart()
    {
        // The list is captured now, before the delay, so the delayed call destroys exactly these
        // components.
        var staticSortOrderers = GetComponentsInChildren<PerspectiveSortOrder>().Where(p => p.gameObject.isStatic).ToArray();
        // The last argument tells DOTween to ignore time scale, so the 0.5 second delay still runs
        // out while the game is paused or slowed.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            foreach (var sortOrder in staticSortOrderers)
            {
                Destroy(sortOrder);
            }
        }, true);

    }
}
