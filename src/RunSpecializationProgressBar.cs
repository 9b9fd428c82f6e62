/*
 * Shows a specialization's unlock progress as "unlocked/total" text and an image fill, treating
 * level 1 as nothing unlocked. SetRunSpecialization moves the LevelChanged subscription to the new
 * Leveling and redraws at once.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class RunSpecializationProgressBar : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI numberField = default;

    [SerializeField]
    private Image imageField = default;

    private RunSpecialization runSpecialization;
    private Leveling leveling;

    public void SetRunSpecialization(RunSpecialization _runSpecialization)
    {
        if (leveling != null)
        {
            leveling.LevelChanged -= OnLevelChanged;
        }

        runSpecialization = _runSpecialization;
        leveling = runSpecialization.Leveling;

        leveling.LevelChanged += OnLevelChanged;
        OnLevelChanged(leveling.Level);
    }

    private void OnDestroy()
    {
        if (leveling != null)
        {
            leveling.LevelChanged -= OnLevelChanged;
        }
    }

    private void OnLevelChanged(int level)
    {
        // Level 4 with 5 unlockables shows 3/5; level 9 is clamped to 5/5 and level 0 to 0/5.
        numberField.text = $"{Mathf.Clamp(level - 1, 0, runSpecialization.Unlockables.Length)}/{runSpecialization.Unlockables.Length}";
        // Level 4 of 5 gives a fill of 0.6.
        imageField.fillAmount = (level - 1) / (float) runSpecialization.Unlockables.Length;
    }
}
