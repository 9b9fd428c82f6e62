/*
 * Keeps gamepad focus sensible when the expandable panel on this object opens or closes. It
 * listens to the panel's open-state event and filters out repeated states. It then runs a
 * coroutine that, for joystick input and when no loading screen is visible, selects the first
 * selectable button from the open or close list. If that list is empty, it clears the selection.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;

public class SelectButtonOnPanelChange : MonoBehaviour
{
	[SerializeField] DefaultControllerButton[] buttonsOnOpen;
	[SerializeField] DefaultControllerButton[] buttonsOnClose;
	public float OverrideDelay { get; set; }

	private InputInformation inputInformation;
	private TransitionManager transitionManager;
	AbstractExpandablePanel panel;
	bool currentlyOpen;
	bool disabled;
	/// <summary>
	/// Setting Disabled also resets currentlyOpen, so the first open event after re-enabling is not
	/// dropped as a repeat.
	/// </summary>
	public bool Disabled {
		get {
			return disabled;
		}
		set {
			disabled = value;
			if(disabled)
			{
				currentlyOpen = false;
			}
		}
	}

	void Start()
	{
		transitionManager = GameObjectSingleton<TransitionManager>.Instance;
		inputInformation = GameObjectSingleton<InputInformation>.Instance;
		panel = GetComponent<AbstractExpandablePanel>();
		// The subscription happens 0.1 seconds after Start, so open-state changes fired before
		// then are not handled.
		DOVirtual.DelayedCall(0.1f, () => {
			panel.OnOpenStateChanged += OnOpenStateChanged;
		});
	}

	void OnDestroy()
	{
		if (panel != null)
		{
			panel.OnOpenStateChanged -= OnOpenStateChanged;
		}
	}

	IEnumerator ChangeRoutine(bool open)
	{
		// delay by one frame since we are using "OnStateChange"
		yield return null;

		// OverrideDelay only postpones the open case; closing is handled right after the one-frame
		// wait.
		if(open && OverrideDelay > 0)
		{
			yield return new WaitForSeconds(OverrideDelay);
		}

		if (inputInformation.LastActiveController == Rewired.ControllerType.Joystick)
		{
			// No selection change happens while the transition manager reports a visible loading
			// screen.
			if (!transitionManager.VisibleLoading)
			{
				if (open)
				{
					// An empty list deliberately leaves nothing selected rather than keeping a
					// stale selection.
					if (buttonsOnOpen.Length == 0)
					{
						EventSystem.current.SetSelectedGameObject(null);
					}
					else
					{
						foreach (DefaultControllerButton button in buttonsOnOpen)
						{
							

							if (button != null && button.IsSelectable())
							{
								Selectable selec = button.GetComponent<Selectable>();
								if (selec != null)
								{
									selec.Select();

									// Stops at the first button that is selectable and has a
									// Selectable component, so list order sets priority.
									yield break;
								}
							}
						}
				}
				}
				else
				{
					if (buttonsOnClose.Length == 0)
					{
						EventSystem.current.SetSelectedGameObject(null);
					}
					else
					{
						foreach (DefaultControllerButton button in buttonsOnClose)
						{
							if (button != null && button.IsSelectable())
							{
								Selectable selec = button.GetComponent<Selectable>();
								if (selec != null)
								{
									selec.Select();

									yield break;
								}
							}
						}
					}
				}
			}
		}
	}

	public void OnOpenStateChanged(bool open)
	{
		if (Disabled)
		{
			return;
		}

		// Repeated notifications of the same state are ignored, so the selection is not reset
		// twice.
		if(currentlyOpen == open)
		{
			return;
		}

		currentlyOpen = open;

		// Cancels any pending change, so only the most recent open or close state ends up applying
		// its selection.
		StopAllCoroutines();
		StartCoroutine(ChangeRoutine(open));
	}
}
