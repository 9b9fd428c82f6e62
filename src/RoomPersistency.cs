/*
 * Saves room slots and the room inventory through the generic slot persistency under room-specific
 * keys. It also stores a string-to-int dictionary of arbitrary room values under its own key.
 * Save, Load and Clear run the base work first, then write, read back or delete the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomPersistency : GenericSlotPersistency<RoomSlot, RoomDefinition>
{
    [SerializeField] private RoomSlotManager roomSlotManager;

    private const string roomContentsSaveKey = "roomContents";
    private Dictionary<string, int> dictionary = new Dictionary<string, int>();

    protected override string inventorySaveKey
    {
        get { return "roomInventory"; }
    }

    protected override string slotsSaveKey
    {
        get { return "roomSlots"; }
    }

    protected override void ResolveSlotManager()
    {
        // Supplies the base class with the room slot manager it saves and restores.
        slotManager = roomSlotManager;
    }

    public void SaveRoomKey(string key, int value)
    {
        if (dictionary.ContainsKey(key))
            dictionary[key] = value;
        else
            dictionary.Add(key, value);
    }

    /// <summary>
    /// A missing key returns 0, the same as a stored 0.
    /// </summary>
    public int LoadRoomKey(string key)
    {
        int value;
        if (dictionary.TryGetValue(key, out value))
            return value;
        return 0;
    }

    public override void Save(ES3File es3)
    {
        base.Save(es3);
        es3.Save(roomContentsSaveKey, dictionary);
    }

    public override void Load(ES3File es3, float loadedVersion, float currentVersion)
    {
        base.Load(es3, loadedVersion, currentVersion);
        // The dictionary is replaced entirely; a missing key loads an empty one, discarding values
        // set before Load.
        dictionary = es3.Load<Dictionary<string, int>>(roomContentsSaveKey, new Dictionary<string, int>());
    }

    public override void Clear(ES3File es3)
    {
        base.Clear(es3);
        es3.DeleteKey(roomContentsSaveKey);
    }
}
