/*
 * Keeps one power slot selected during gameplay and cycles it with the previous and next power
 * buttons. On entering the game state it selects the first unlocked slot that has a usable; in any
 * other state it deselects all slots. A slot is selectable only if it is unlocked, has a usable,
 * and either its proxy's EnergyRefiller has refreshes left or its energy is full. Cycling skips
 * other slots and keeps the old selection when none qualifies.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class SpecialPowerSelector : MonoBehaviour
{
	private readonly int previousPowerButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.SelectPreviousPower);
	private readonly int nextPowerButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.SelectNextPower);

	private InputInformation inputInformation;
	private GUIStateManager guiStateManager;
	private SpecialPowerSlotManager specialPowerSlotManager;
	private SpecialPowerSlotProxy[] proxies;

	private GameplayControllerCharacterSelector controllerCharacterSelector;
	private PauseMenu pauseMenu;
	private int currentIndex;

	private void Start()
	{
		inputInformation = GameObjectSingleton<InputInformation>.Instance;
		specialPowerSlotManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;
		guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
		guiStateManager.OnStateChange += OnStateChange;
		controllerCharacterSelector = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<GameplayControllerCharacterSelector>();
		pauseMenu = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<PauseMenu>();
		// Proxies are gathered once here, so IsSlotSelectable matches slots only against proxies
		// that exist at Start.
		proxies = FindObjectsOfType<SpecialPowerSlotProxy>();
		OnStateChange(guiStateManager.CurrentState);
	}

	private void OnDestroy()
	{
		if (guiStateManager != null)
		{
			guiStateManager.OnStateChange -= OnStateChange;
		}
	}

	private void OnStateChange(GUIState state)
	{
		if (state == GUIState.Game)
		{
			foreach (var powerSlot in specialPowerSlotManager.Slots)
			{
				powerSlot.Selected = false;
			}
			// If no slot qualifies, currentIndex keeps its earlier value, and that slot is still
			// marked selected.
			for (int j = 0; j < specialPowerSlotManager.Slots.Length; j++)
			{
				var slot = specialPowerSlotManager.Slots[j];
				if (slot.IsUnlocked && slot.MyUsable != null)
				{
					currentIndex = j;
					break;
				}
			}
			specialPowerSlotManager.Slots[currentIndex].Selected = true;
		}
		else
		{
			foreach (var powerSlot in specialPowerSlotManager.Slots)
			{
				powerSlot.Selected = false;
			}
		}
	}

	public void CheckIfNextPowerShouldBeSelected()
	{
		// After 0.1 seconds of scaled time, moves on from the current slot if it is no longer
		// selectable, deselecting it only when another slot was found.
		DOVirtual.DelayedCall(0.1f, delegate
		{
			if (!IsSlotSelectable(specialPowerSlotManager.Slots[currentIndex]))
			{
				var powerSlot = specialPowerSlotManager.Slots[currentIndex];
				if (SelectNext(currentIndex))
				{
					powerSlot.Selected = false;
				}
			}
		}, false);
	}

	private bool IsSlotSelectable(PowerSlot slot)
	{
		if (!slot.IsUnlocked || slot.MyUsable == null)
		{
			return false;
		}
		var specialPowerSlotProxy = proxies.FirstOrDefault(t => t.Slot == slot);
		EnergyRefiller energyRefiller;
		if (specialPowerSlotProxy.TryGetComponent<EnergyRefiller>(out energyRefiller) && energyRefiller.CurrentRefreshesRemaining > 0)
		{
			return true;
		}
		if (slot.EnergyTypeToUse.AvailableTokens >= slot.EnergyTypeToUse.MaxAmount)
		{
			return true;
		}
		TickingUsableTicker tickingUsableTicker;
		slot.MyUsable.TryGetComponent<TickingUsableTicker>(out tickingUsableTicker);
		return false;
	}

	private bool SelectNext(int indexToBreakLoop)
	{
		currentIndex++;
		// Mathf.Repeat wraps the index: with four slots, 3 steps to 0. Reaching the starting index
		// again ends the search with false after one full lap.
		currentIndex = (int)Mathf.Repeat(currentIndex, specialPowerSlotManager.Slots.Length);
		if (currentIndex == indexToBreakLoop)
		{
			return false;
		}
		if (IsSlotSelectable(specialPowerSlotManager.Slots[currentIndex]))
		{
			specialPowerSlotManager.Slots[currentIndex].Selected = true;
			return true;
		}
		return SelectNext(indexToBreakLoop);
	}

	private bool SelectPrevious(int indexToBreakLoop)
	{
		currentIndex--;
		// Wraps downward: with four slots, 0 steps to 3.
		currentIndex = (int)Mathf.Repeat(currentIndex, specialPowerSlotManager.Slots.Length);
		if (currentIndex == indexToBreakLoop)
		{
			return false;
		}
		if (IsSlotSelectable(specialPowerSlotManager.Slots[currentIndex]))
		{
			specialPowerSlotManager.Slots[currentIndex].Selected = true;
			return true;
		}
		return SelectPrevious(indexToBreakLoop);
	}

	private void Update()
	{
		// Cycling is ignored outside the game state, while the controller character selector is
		// active, and while the pause menu is open.
		if (guiStateManager.CurrentState != GUIState.Game)
		{
			return;
		}
		if (controllerCharacterSelector != null && controllerCharacterSelector.Active)
		{
			return;
		}
		if (pauseMenu.IsExpanded)
		{
			return;
		}
		if (inputInformation.GetButtonDown(previousPowerButton))
		{
			// The old slot is read before the step moves currentIndex and is deselected only if a
			// new slot was selected, so a failed search leaves it selected.
			var powerSlot = specialPowerSlotManager.Slots[currentIndex];
			if (SelectPrevious(currentIndex))
			{
				powerSlot.Selected = false;
			}
		}
		if (inputInformation.GetButtonDown(nextPowerButton))
		{
			var powerSlot = specialPowerSlotManager.Slots[currentIndex];
			if (SelectNext(currentIndex))
			{
				powerSlot.Selected = false;
			}
		}
	}
}
