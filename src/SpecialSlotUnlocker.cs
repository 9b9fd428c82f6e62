/*
 * Lets the player pay parts to unlock the next special power slot through a confirmation popup.
 * The ReadyToUnlock setter also shows or hides the GameObject, so the unlocker is visible only
 * while ready. While ready, the submit button also starts the unlock.
 */
using Rewired;
using UnityEngine;

public class SpecialSlotUnlocker : MonoBehaviour
{
	private const string unlockButtonString = "interface/unlock_power_slot_heading";
	private const string unlockSlotDescription = "interface/unlock_power_slot_description";

	private bool readyToUnlock;
	private InputInformation inputInformation;
	private SpecialPowerSlotManager specialPowerSlotManager;
	[SerializeField]
	private VariableSound unlockSound;

	private readonly int unlockButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UISubmit);

	public bool ReadyToUnlock
	{
		get
		{
			return readyToUnlock;
		}
		set
		{
			readyToUnlock = value;
			if (gameObject != null)
			{
				gameObject.SetActive(readyToUnlock);
			}
		}
	}

	private void Start()
	{
		inputInformation = GameObjectSingleton<InputInformation>.Instance;
		specialPowerSlotManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;
		ReadyToUnlock = false;
	}

	public void SetReadyToUnlock(bool _readyToUnlock)
	{
		ReadyToUnlock = _readyToUnlock;
	}

	public void Cancel()
	{
		ReadyToUnlock = false;
	}

	protected virtual void Update()
	{
		// Update runs only while the object is active, and the ReadyToUnlock setter ties that to
		// readiness.
		if (ReadyToUnlock && inputInformation.GetButtonDown(unlockButton))
		{
			HandleUpgradePressed();
		}
	}

	public void HandleUpgradePressed()
	{
		// Does nothing when not ready, when no locked slot remains, or while a popup is already
		// open.
		if (!ReadyToUnlock)
		{
			return;
		}
		if (specialPowerSlotManager.NextLockedSlot == null)
		{
			return;
		}
		var popup = Popup.Instance;
		if (popup.IsExpanded)
		{
			return;
		}
		var balance = GameBalance.Instance;
		if (balance.PartsBalance.Amount >= specialPowerSlotManager.NextSlotCost)
		{
			popup.SetText("interface/unlock_power_slot_heading", "interface/unlock_power_slot_description", true);
			popup.ShowPrompt(delegate
			{
				// The cost is read again when the player confirms and is deducted before
				// UnlockNextSlot is called.
				balance.PartsBalance.AddAmount(-specialPowerSlotManager.NextSlotCost);
				specialPowerSlotManager.UnlockNextSlot();
				GameObjectSingleton<SoundSpawner>.Instance.PlaySound(unlockSound);
			}, specialPowerSlotManager.NextSlotCost);
		}
		else
		{
			popup.SetText("interface/insufficient_scrap", "", "", Popup.defaultCloseMessage);
			popup.ShowPrompt();
		}
	}
}
