/*
 * Panel for picking a difficulty before the meta tree opens. ShowDifficultyUI keeps the caller's
 * callback and shows the panel. While the gating selector is still locked, it skips straight to
 * StartButtonClick, which hides the panel and opens MetaTreePanel with that callback.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class DifficultyUI : AbstractExpandablePanelWithBackground
{
    private Action OnStartClick;
    private MetaTreePanel metaPanel;

    [SerializeField]
    private DifficultySelector mustBeUnlockedToShow;

    [SerializeField]
    private MissionPointer pointer;

    private void Awake()
    {
        pointer.Hide();
        metaPanel = FindObjectOfType<MetaTreePanel>();

        if (TryGetComponent(out SelectButtonOnPanelChange selector))
        {
            // Sets the selector's delay to the panel's expanding duration.
            selector.OverrideDelay = TweenSetting.ExpandingDuration;
        }
    }

    public void StartButtonClick()
    {
        // The selector is switched off across the hide and open calls and back on afterwards. If
        // the component is missing, selector is null and the re-enable is skipped.
        if (TryGetComponent(out SelectButtonOnPanelChange selector))
        {
            selector.Disabled = true;
        }

        HidePanel();
        metaPanel.OpenWithCallback(OnStartClick);
        if (selector != null)
        {
            selector.Disabled = false;
        }
    }

    public void ShowDifficultyUI(Action OnStartClick)
    {
        this.OnStartClick = OnStartClick;
        pointer.Hide();

        if (mustBeUnlockedToShow.IsUnlocked)
        {
            ShowPanel();
        }
        else
        {
            StartButtonClick();
        }
    }

    public void SelectButton(Transform pivot)
    {
        pointer.PointAt(pivot);
    }

    public void DeSelectButton(Transform pivot)
    {
    }

    public override void HidePanel()
    {
        base.HidePanel();
        pointer.Hide();
    }
}
