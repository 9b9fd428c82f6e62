/*
 * Receives animation events on a child object and forwards each one to the TransitionManager found
 * on this object or a parent, which releases that manager's waiting coroutines.
 */
using UnityEngine;

public class TransitionManagerAnimationEvents : MonoBehaviour
{
	private TransitionManager transitionManager;
	
	private void Awake()
	{
		transitionManager = GetComponentInParent<TransitionManager>();
	}

	public void ScreenFinishedHiding()
	{
		transitionManager.ScreenFinishedHiding();
	}

	public void BubbleFinishedShowing()
	{
		transitionManager.BubbleFinishedShowing();
	}

	public void BubbleFinishedHiding()
	{
		transitionManager.BubbleFinishedHiding();
	}
}
