/*
 * Buys the next locked base slot with parts. ReadyToUnlock doubles as the object's active state:
 * the portrait highlighting a locked slot shows it, and only then does Update poll the submit
 * button. When the parts balance covers the next slot cost, a press opens a confirm popup whose
 * confirm deducts the cost, unlocks the slot and plays a sound. Otherwise an insufficient-scrap
 * popup is shown.
 */
using UnityEngine;

public class BaseSlotUnlocker : MonoBehaviour
{
    private const string unlockButtonString = "interface/unlock_item_slot_heading";
    private const string unlockSlotDescription = "interface/unlock_item_slot_description";
    
    private readonly int unlockButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UISubmit);
    private bool readyToUnlock;

    private InputInformation inputInformation;

    [SerializeField] private BaseItemSlotManager baseItemSlotManager;
    [SerializeField] private VariableSound unlockSound;

    public bool ReadyToUnlock
    {
        get => readyToUnlock;
        set
        {
            readyToUnlock = value;
            // Deactivating the object also stops Update from running, so input is ignored until
            // the unlocker is shown again.
            gameObject.SetActive(readyToUnlock);
        }
    }

    private void Start()
    {
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        ReadyToUnlock = false;
    }

    public void SetReadyToUnlock(bool _readyToUnlock) => ReadyToUnlock = _readyToUnlock;
    public void Cancel() => ReadyToUnlock = false;

    protected virtual void Update()
    {
        if (ReadyToUnlock && inputInformation.GetButtonDown(unlockButton))
        {
            HandleUpgradePressed();
        }
    }

    public void HandleUpgradePressed()
    {
        if (!ReadyToUnlock) return;

        // Nothing happens when no locked slot remains, or when a popup is already open.
        if (baseItemSlotManager.NextLockedSlot == null) return;

        var popup = Popup.Instance;
        if (popup.IsExpanded) return;

        GameBalance gameBalance = GameBalance.Instance;
        if (gameBalance.PartsBalance.Amount >= baseItemSlotManager.NextSlotCost)
        {
            popup.SetText(unlockButtonString, unlockSlotDescription, true);
            popup.ShowPrompt(() =>
            {
                // The cost is read again at confirm time, before the slot is unlocked, so it
                // matches the slot being bought.
                gameBalance.PartsBalance.AddAmount(-baseItemSlotManager.NextSlotCost);
                baseItemSlotManager.UnlockNextSlot();

                GameObjectSingleton<SoundSpawner>.Instance.PlaySound(unlockSound);
            },baseItemSlotManager.NextSlotCost);
        }
        else
        {
            popup.SetText("interface/insufficient_scrap", "", "", Popup.defaultCloseMessage);
            popup.ShowPrompt();
        }
    }
}
