using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs a set of objectives in slots; the slots are kept and refilled, so views of a slot follow
/// the objective put into it.
/// </summary>
public abstract class ObjectiveSystem : MonoBehaviour
{
    private List<ObjectiveSlot> slots;

    public event Action<ObjectiveSlot> ObjectiveCompleted;
    public event Action AllObjectivesCompleted;

    public IReadOnlyList<ObjectiveSlot> CurrentObjectiveSlots => slots;

    public IEnumerable<IGameObjective> CurrentObjectives =>
        slots == null
            ? Enumerable.Empty<IGameObjective>()
            : slots.Where(s => s.CurrentObjective != null).Select(s => s.CurrentObjective).ToList();

    public bool AllCompleted => CurrentObjectives.Any() && CurrentObjectives.All(o => o.Completed);

    /// <summary>
    /// Stops the running objectives and starts the given ones, one a slot.
    /// </summary>
    protected void SetObjectives(IList<IGameObjective> objectives)
    {
        if (slots == null)
        {
            slots = new List<ObjectiveSlot>();
        }
        while (slots.Count < objectives.Count)
        {
            var slot = new ObjectiveSlot();
            slot.ObjectiveCompleted += OnSlotCompleted;
            slots.Add(slot);
        }
        for (int i = 0; i < slots.Count; i++)
        {
            if (i < objectives.Count)
            {
                slots[i].Assign(objectives[i]);
                OnObjectiveStarted(objectives[i]);
            }
            else
            {
                slots[i].Clear();
            }
        }
    }

    protected void ClearObjectives()
    {
        if (slots == null)
        {
            return;
        }
        foreach (var slot in slots)
        {
            slot.Clear();
        }
    }

    protected virtual void OnObjectiveStarted(IGameObjective objective)
    {
    }

    private void OnSlotCompleted(ObjectiveSlot slot)
    {
        ObjectiveCompleted?.Invoke(slot);
        if (AllCompleted)
        {
            AllObjectivesCompleted?.Invoke();
        }
    }

    protected virtual void OnDestroy()
    {
        ClearObjectives();
    }
}
