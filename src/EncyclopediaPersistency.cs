/*
 * Stores each encyclopedia entry's unlock state as an int keyed by entry Id, and saves or loads
 * the whole dictionary under one ES3 key. An unknown Id reads as 0 cast to the enum.
 * SetUnlockState records a change and raises OnUnlockStateChanged. It skips unchanged states and
 * ignores a move from Seen to Unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Encyclopedia/Persistency")]
public class EncyclopediaPersistency : ScriptableObject, ISubPersistencyModule
{
  readonly Dictionary<string, int> UnlockStates = new Dictionary<string, int>();
  const string saveKey = "enc";

  public void Save(ES3File es3)
  {
    es3.Save(saveKey, UnlockStates);
  }

  public void Load(ES3File es3, float loadedVersion, float currentVersion)
  {
    // When the key is absent, the in-memory states are kept as they are.
    if (es3.KeyExists(saveKey))
    {
      UnlockStates.Clear();
      var dict = es3.Load<Dictionary<string, int>>(saveKey);
      foreach(var kvp in dict)
      {
        UnlockStates.Add(kvp.Key, kvp.Value);
      }
    }
  }

  public void Clear(ES3File es3)
  {
    UnlockStates.Clear();
    es3.DeleteKey(saveKey);
  }

  public event Action<IEncyclopediaEntry, EncyclopediaUnlockState> OnUnlockStateChanged;

  public EncyclopediaUnlockState GetUnlockedState(IEncyclopediaEntry entry)
  {
    // A missing Id leaves storedState at 0, so the result is the enum value numbered 0.
    UnlockStates.TryGetValue(entry.Id, out var storedState);
    return (EncyclopediaUnlockState)storedState;
  }

  public bool IsUnlocked(IEncyclopediaEntry entry)
  {
    return GetUnlockedState(entry) >= EncyclopediaUnlockState.Unlocked;
  }

  void Save(IEncyclopediaEntry entry, EncyclopediaUnlockState state)
  {
    // Remove followed by Add overwrites any existing state for the Id.
    UnlockStates.Remove(entry.Id);
    UnlockStates.Add(entry.Id, (int)state);
  }

  public void SetUnlockState(IEncyclopediaEntry entry, bool unlocked)
  {
    // Changes nothing while the daily mode controller is active; false maps to Unseen.
    if (GameObjectSingleton<DailyModeController>.Instance.Active) return;
    SetUnlockState(entry, unlocked ? EncyclopediaUnlockState.Unlocked : EncyclopediaUnlockState.Unseen);
  }

  public void SetUnlockState(IEncyclopediaEntry entry, EncyclopediaUnlockState state)
  {
    var curState = GetUnlockedState(entry);
    if (curState == state) return;
    // An entry already Seen keeps that state when an Unlocked request arrives.
    if (curState == EncyclopediaUnlockState.Seen && state == EncyclopediaUnlockState.Unlocked) return;
    Save(entry, state);
    OnUnlockStateChanged?.Invoke(entry, state);
  }
}
