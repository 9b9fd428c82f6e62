/*
 * Holds a pause block on PauseManager while the expandable panel on this object is open. It
 * releases the block shortly after the panel closes, or when this object is destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class DisablePauseButtonWhilePanelOpen : MonoBehaviour
{
	private AbstractExpandablePanel panel = null;
	
	private PauseManager pauseManager;
	
	private bool blockingPause = false;
	
	public bool BlockingPause
	{
		set
		{
			// Only real changes touch the counter, so repeated true or false calls never add or
			// remove more than this one blocker.
			if (blockingPause == value)
				return;
			
			blockingPause = value;
			pauseManager.TemporaryPauseBlockers += blockingPause ? 1 : -1;
		}
	}

	private void Awake()
	{
		pauseManager = GameObjectSingleton<PauseManager>.Instance;
		
		var expandablePanel = GetComponent<AbstractExpandablePanel>();

		if (expandablePanel != null)
		{
			expandablePanel.OnOpenStateChanged += OnOpenStateChanged;
		}
		
		OnOpenStateChanged(expandablePanel.IsExpanded);
	}
	
	private void OnDestroy()
	{
		if (panel != null)
		{
			panel.OnOpenStateChanged -= OnOpenStateChanged;
		}

		BlockingPause = false;
	}
	
	private void OnOpenStateChanged(bool open)
	{
		if(open)
		{
			BlockingPause = true;
		}
		else
		{
			DOVirtual.DelayedCall(0.02f, () => { BlockingPause = false; });
		}
	}
}
