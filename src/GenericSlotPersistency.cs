/*
 * Saves and restores an inventory of equipables and the slot layout in an ES3 file, under the
 * subclass's two keys. Items are stored as a GUID plus their upgraded flag; slots as the GUID of
 * their content plus whether they are unlocked. Loading first clears the inventory and slots and
 * resets every known item's equipped and upgraded flags, then resolves GUIDs against itemTypeList
 * and drops any that no longer match. ResolveSlotManager runs at the start of each operation that
 * touches slots, because only it sets slotManager.
 */
using System.Linq;
using ES3Types;
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class GenericSlotPersistency<TSlotType, TContentType> : ScriptableObject, ISubPersistencyModule
    where TContentType : class, IEquipable, IScriptableObjectGUID, IEquipUpgradable, new() where TSlotType : class, ISlot<TContentType>, new()
{
    [SerializeField] private Inventory equipableInventory;
    [SerializeField] private AbstractScriptableObjectDatabase itemTypeList;

    protected ISlotManager<TSlotType, TContentType> slotManager;


    protected abstract string inventorySaveKey { get; }

    protected abstract string slotsSaveKey { get; }

    protected abstract void ResolveSlotManager();

    public virtual void Save(ES3File es3)
    {
        ResolveSlotManager();
        // Inventory entries that are not TContentType are left out of the save.
        var itemInventoryData = equipableInventory
            .EquipablesInInventory
            .Select(i => i as TContentType)
            .Where(i => i != null)
            .Select(i => new EquipableSerialization {equipableId = i.GUID, isUpgraded = i.IsUpgraded}).ToArray();
        var equippedData = slotManager.Slots.Select(s =>
            new EquipSlotSerialization
                {equipableId = s.EquippedContent?.GUID, isUnlocked = s.IsUnlocked}).ToArray();

        es3.Save(inventorySaveKey, itemInventoryData);
        es3.Save(slotsSaveKey, equippedData);
    }

    public virtual void Load(ES3File es3, float loadedVersion, float currentVersion)
    {
        ResolveSlotManager();
        equipableInventory.Clear();
        slotManager.Clear();

        var allEquipableTypes = itemTypeList.Objects<TContentType>();

        foreach (var equipableDef in allEquipableTypes)
        {
            // Reset before save data is applied, so flags set before this load do not carry over.
            equipableDef.IsEquipped = false;
            equipableDef.IsUpgraded = false;
            if (equipableDef.Upgrade != null)
            {
                // The upgrade is unequipped directly, because the IsEquipped setter reaches it
                // only when the item is upgraded.
                equipableDef.Upgrade.IsEquipped = false;
            }
        }

        if (!es3.KeyExists(inventorySaveKey))
        {
            // No inventory key means no save yet: the defaults apply and slot data is not read.
            generateDefaultData();
            return;
        }

        var equipables = es3.Load<EquipableSerialization[]>(inventorySaveKey)
            .Select(i =>
            {
                var serializedEquipable = allEquipableTypes.ObjectWithGuid(i.equipableId);

                if (serializedEquipable != null)
                {
                    // The upgraded flag is restored before a slot equips the item, so equipping it
                    // later also equips its upgrade.
                    serializedEquipable.IsUpgraded = i.isUpgraded;
                }

                return serializedEquipable;
            }).Where(i => i != null).ToArray();

        foreach (var equipable in equipables)
        {
            equipableInventory.AddToInventory(equipable, false);
        }

        if (!es3.KeyExists(slotsSaveKey))
        {
            return;
        }

        var equipSlotArray = es3.Load<EquipSlotSerialization[]>(slotsSaveKey);
        for (var i = 0; i < equipSlotArray.Length; i++)
        {
            var equipSlot = equipSlotArray[i];
            // Saved slots beyond the current slot count are skipped; for example, 10 saved slots
            // loaded into 9 lose the last one.
            if (slotManager.Slots.Length <= i)
            {
                continue;
            }

            var currentSlot = slotManager.Slots[i];
            // Uses the setter, so SlotUnlockStatusChanged listeners are notified during the load.
            currentSlot.IsUnlocked = equipSlot.isUnlocked;
            var currentSerializedEquipable = allEquipableTypes.ObjectWithGuid(equipSlot.equipableId);
            if (currentSerializedEquipable == null)
            {
                // An empty saved slot, or an id that no longer resolves, leaves the slot empty.
                currentSlot.Unequip();
            }
            else
            {
                currentSlot.Equip(currentSerializedEquipable);
            }
        }
    }

    protected virtual void generateDefaultData()
    {
        ResolveSlotManager();
        if (slotManager.Slots.Length > 0)
        {
            // A fresh game starts with the first slot unlocked.
            slotManager.Slots[0].IsUnlocked = true;
        }
    }

    public virtual void Clear(ES3File es3)
    {
        equipableInventory.Clear();
        // Deletes the saved keys but leaves the in-memory slots untouched.
        es3.DeleteKey(inventorySaveKey);
        es3.DeleteKey(slotsSaveKey);
    }
}
