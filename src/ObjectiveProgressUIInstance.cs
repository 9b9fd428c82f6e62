/*
 * Setup subscribes to a slot's ObjectiveChanged event and binds the slot's current objective.
 * Binding moves the ProgressChanged subscription to the new objective, hides the entry when there
 * is none, and refreshes the text, fill and marker. OnDestroy drops both subscriptions.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of an objective list: description, progress bar and completed mark of the objective
/// in its slot; follows the slot when another objective is put into it.
/// </summary>
public class ObjectiveProgressUIInstance : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private Image progressFill;
    [SerializeField] private TextMeshProUGUI progressText;
    [SerializeField] private GameObject completedMarker;

    private ObjectiveSlot slot;
    private IGameObjective objective;

    public ObjectiveSlot Slot => slot;

    public void Setup(ObjectiveSlot slot)
    {
        // The previous slot is unsubscribed first, so reusing an entry for another slot leaves no
        // handler behind on the old one.
        if (this.slot != null)
        {
            this.slot.ObjectiveChanged -= OnObjectiveChanged;
        }
        this.slot = slot;
        if (slot != null)
        {
            slot.ObjectiveChanged += OnObjectiveChanged;
        }
        bind(slot?.CurrentObjective);
    }

    private void OnObjectiveChanged(ObjectiveSlot changedSlot)
    {
        bind(changedSlot.CurrentObjective);
    }

    private void bind(IGameObjective newObjective)
    {
        if (objective != null)
        {
            objective.ProgressChanged -= OnProgressChanged;
        }
        objective = newObjective;
        if (objective != null)
        {
            objective.ProgressChanged += OnProgressChanged;
        }
        // Deactivating the object keeps the slot subscription, so the entry reappears when an
        // objective is later put into the slot.
        gameObject.SetActive(objective != null);
        refresh();
    }

    private void OnProgressChanged(float progress)
    {
        refresh();
    }

    private void refresh()
    {
        if (objective == null)
        {
            return;
        }
        if (descriptionText != null)
        {
            descriptionText.text = objective.Description;
        }
        if (progressFill != null)
        {
            progressFill.fillAmount = objective.Progress;
        }
        if (progressText != null)
        {
            // Progress is treated as a 0 to 1 fraction, so 0.426 shows as 43%.
            progressText.text = Mathf.RoundToInt(objective.Progress * 100f) + "%";
        }
        if (completedMarker != null)
        {
            completedMarker.SetActive(objective.Completed);
        }
    }

    private void OnDestroy()
    {
        if (slot != null)
        {
            slot.ObjectiveChanged -= OnObjectiveChanged;
        }
        if (objective != null)
        {
            objective.ProgressChanged -= OnProgressChanged;
        }
    }
}
