/*
 * Shows the NewEntryBubble object while any entry in its categories has the Unlocked state. The
 * list is rebuilt from persistency on enable, then kept current through OnUnlockStateChanged,
 * which adds an entry when it becomes Unlocked and removes it on any other state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NewEncyclopediaEntryBubble : MonoBehaviour
{
  [SerializeField]
  private List<EncyclopediaCategory> categories = new List<EncyclopediaCategory>();
  [SerializeField] private EncyclopediaPersistency persistency;
  [SerializeField] private GameObject NewEntryBubble;

  List<IEncyclopediaEntry> newEntries = new List<IEncyclopediaEntry>();


  public List<EncyclopediaCategory> Categories
  {
    get => categories;
    set => categories = value;
  }

  void OnEnable()
  {
    persistency.OnUnlockStateChanged += OnUnlockStateChanged;
    // Subscribes first, then rescans, so changes made while disabled are picked up.
    FindNewEntries();
  }

  void OnDisable()
  {
    if (persistency != null) persistency.OnUnlockStateChanged -= OnUnlockStateChanged;
  }

  void CleanUp()
  {
    newEntries.Clear();
  }

  public void FindNewEntries()
  {
    CleanUp();
    // With no categories, the list is cleared but the bubble keeps its previous visibility.
    if (categories.Count == 0) return;
    newEntries = categories.SelectMany(t => t.Contents).Where(t=> persistency.GetUnlockedState(t) == EncyclopediaUnlockState.Unlocked).ToList();
    UpdateVisibility();
  }

  private void OnUnlockStateChanged(IEncyclopediaEntry entry, EncyclopediaUnlockState state)
  {
    // Ignores changes to entries outside this bubble's categories.
    if (!categories.Any(t => t.Contents.Contains(entry))) return;
    if (state == EncyclopediaUnlockState.Unlocked)
    {
      if (!newEntries.Contains(entry)) newEntries.Add(entry);
    }
    else
    {
      newEntries.Remove(entry);
    }
    UpdateVisibility();
  }

  void UpdateVisibility()
  {
    NewEntryBubble.SetActive(newEntries.Count != 0);
  }
}
