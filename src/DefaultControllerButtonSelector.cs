using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This behaviour is used for moving the virtual cursor to a given "default" button
/// on selectable panels, ready for controller use
/// </summary>
public class DefaultControllerButtonSelector : GameObjectSingleton<DefaultControllerButtonSelector>
{
	private HashSet<Object> disablers = new HashSet<Object>();
	public HashSet<Object> Disablers
	{
		get => disablers;
		set => disablers = value;
	}

	/// <summary>
	/// Any registered disabler object blocks default selection; an empty set allows it.
	/// </summary>
	public bool Disabled => disablers.Count != 0;

	private InputInformation inputInformation;

	private Rewired.Controller currentController;

	private TransitionManager transitionManager;

	private void Start()
	{
		transitionManager = GameObjectSingleton<TransitionManager>.Instance;
		inputInformation = GameObjectSingleton<InputInformation>.Instance;
		inputInformation.OnNewActiveController += OnNewActiveController;
		OnNewActiveController(inputInformation.ActiveController);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (inputInformation != null)
		{
			inputInformation.OnNewActiveController -= OnNewActiveController;
		}
	}
	
	/// <summary>
	/// Fires whenever the active controller changes, so switching to a gamepad triggers a fresh
	/// default selection.
	/// </summary>
	private void OnNewActiveController(Rewired.Controller controller)
	{
		currentController = controller;
		CheckForDefaultSelection();
	}

	public void CheckForDefaultSelection()
	{
		// Deferred by 0.1 seconds; while loading is visible it re-queues itself every 0.1 seconds
		// until loading ends.
		DOVirtual.DelayedCall(0.1f,
			() =>
			{
				// if the stuff is loading, don't select default button yet
				if (transitionManager.VisibleLoading)
				{
					CheckForDefaultSelection();
					return;
				}

				// Only joysticks get a default selection; mouse and keyboard users keep whatever
				// they picked.
				if (currentController == null || currentController is not Rewired.Joystick)
					return;

				// if disabled, don't select a default button
				if (Disabled) return;
				
				// If there is something selected already due to mouse/keyboard, don't bother selecting default controller button
				if (EventSystem.current.currentSelectedGameObject)
					return;

				var allButtons =
					FindObjectsOfType<DefaultControllerButton>().Where(t => t.IsSelectable()).ToArray();

				// Highest Priority wins; with equal priorities the first found is chosen, and
				// nothing happens when no selectable button exists.
				var defaultButton = allButtons.OrderByDescending(t => t.Priority).FirstOrDefault();
				if (defaultButton != null)
				{
					var btn = defaultButton.GetComponent<Button>();
					if (btn != null)
					{
						btn.Select();
						Debug.Log("selected " + defaultButton.transform.parent.name + "/" + defaultButton.name);
					}
				}
			});
	}
}
