using System;

/// <summary>
/// Holds one running objective; reports when another objective is put in and when the held one is
/// completed.
/// </summary>
public class ObjectiveSlot
{
    public event Action<ObjectiveSlot> ObjectiveChanged;
    public event Action<ObjectiveSlot> ObjectiveCompleted;

    private bool reportedCompletion;

    public IGameObjective CurrentObjective { get; private set; }

    /// <summary>
    /// Stops the held objective and starts the given one; null leaves the slot empty.
    /// </summary>
    public void Assign(IGameObjective objective)
    {
        release();
        CurrentObjective = objective;
        reportedCompletion = false;
        if (objective != null)
        {
            objective.ProgressChanged += OnProgressChanged;
            objective.Active = true;
            objective.Start();
        }
        ObjectiveChanged?.Invoke(this);
    }

    public void Clear()
    {
        if (CurrentObjective == null)
        {
            return;
        }
        release();
        CurrentObjective = null;
        ObjectiveChanged?.Invoke(this);
    }

    private void release()
    {
        if (CurrentObjective == null)
        {
            return;
        }
        CurrentObjective.ProgressChanged -= OnProgressChanged;
        CurrentObjective.Cleanup();
        CurrentObjective.Active = false;
    }

    private void OnProgressChanged(float progress)
    {
        if (!reportedCompletion && CurrentObjective != null && CurrentObjective.Completed)
        {
            reportedCompletion = true;
            ObjectiveCompleted?.Invoke(this);
        }
    }
}
