using System;
using System.Collections.Generic;
using PS.SaveX;
using UnityEngine;

/// <summary>
/// Persists the skins unlocked with codes and the skin chosen for the first survivor of a run. A
/// change is written into the save file at once, so the next scene's load keeps it.
/// </summary>
[CreateAssetMenu(menuName = "RA/Character Skin Unlock Persistency")]
public class CharacterSkinUnlockPersistency : ScriptableObject, ISubPersistencyModule
{
    private const string unlockedSkinsKey = "unlockedSkins";
    private const string startSkinKey = "startSkin";

    private readonly List<string> unlockedSkinIds = new List<string>();
    private string startSkinId = string.Empty;

    public event Action<string> OnStartSkinSet;

    public IEnumerable<string> UnlockedSkinIds => unlockedSkinIds;

    /// <summary>
    /// Empty when no start skin is chosen.
    /// </summary>
    public string StartSkinId => startSkinId;

    public void SetSkinUnlocked(string skinId)
    {
        if (string.IsNullOrEmpty(skinId) || unlockedSkinIds.Contains(skinId))
        {
            return;
        }

        unlockedSkinIds.Add(skinId);
        store();
    }

    /// <summary>
    /// An empty id clears the choice.
    /// </summary>
    public void SetStartSkinId(string skinId)
    {
        startSkinId = skinId ?? string.Empty;
        store();
        OnStartSkinSet?.Invoke(startSkinId);
    }

    private void store()
    {
        if (SaveFactory.SaveFile is ES3SaveFile file)
        {
            Save(file.ES);
        }
    }

    public void Save(ES3File es3)
    {
        es3.Save(unlockedSkinsKey, unlockedSkinIds);
        es3.Save(startSkinKey, startSkinId);
    }

    public void Load(ES3File es3, float loadedVersion, float currentVersion)
    {
        unlockedSkinIds.Clear();
        if (es3.KeyExists(unlockedSkinsKey))
        {
            unlockedSkinIds.AddRange(es3.Load<List<string>>(unlockedSkinsKey));
        }

        startSkinId = es3.KeyExists(startSkinKey) ? es3.Load<string>(startSkinKey) : string.Empty;
    }

    public void Clear(ES3File es3)
    {
        unlockedSkinIds.Clear();
        startSkinId = string.Empty;
        es3.DeleteKey(unlockedSkinsKey);
        es3.DeleteKey(startSkinKey);
    }
}
