/*
 * Counts level-ups shown in one bubble: the first expands the panel with no multiplier, later ones
 * show " x2", " x3" and so on, until Reset clears the count and collapses the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpBubble : AbstractInfoBubble {
    [SerializeField] private TextMeshProUGUI multiplierField = null;

    private int levelsIncreased;
    public override void ApplyCachedInformation() {
    }

    public void AddLevelUp() {
        levelsIncreased++;

        if (levelsIncreased == 1) {
            multiplierField.text = "";
            SetPanelExpanded(true);
        } else {
            multiplierField.text = " x" + levelsIncreased;
        }
    }

    public void Reset() {
        levelsIncreased = 0;
        SetPanelExpanded(false);
    }
}
