/*
 * Opens the mission choice cards whenever the GUI enters MissionSelect and closes them on any
 * other state. Cards are built from the game manager's available missions with staggered entry
 * animations; picking one closes the panel, waits for the shrink animation, then starts that
 * mission and switches to GoingToGame.
 */
using DG.Tweening;
using UnityEngine;

public class MissionsPanel : AbstractCardChoicePanel
{
    protected override void Awake()
    {
        base.Awake();

        this.guiStateManager.OnStateChange += this.OnStateChange;
    }

    private void OnStateChange(GUIState state)
    {
        switch (state)
        {
            case GUIState.MissionSelect:
                this.OpenPanel();
                break;
            default:
                this.ClosePanel(false);
                break;
        }
    }

    /// <summary>
    /// An already expanded panel only rehighlights the first card after 0.1 seconds; otherwise the
    /// panel expands first and the highlight waits a further initialCardDelay after the expand
    /// completes.
    /// </summary>
    public override void OpenPanel()
    {
        this.highlightedItem = null;

        if (this.IsExpanded)
        {
            DOVirtual.DelayedCall(0.1f, delegate
            {
                this.ForceHighlightItem(0);
            });
        }
        else
        {
            System.Action callback = () =>
            {
                DOVirtual.DelayedCall(this.initialCardDelay, delegate
                {
                    this.ForceHighlightItem(0);
                });
            };

            this.SetPanelExpanded(true, false, () =>
            {
                callback();
            });
        }

        this.DisplayCards();
    }

    private void OnDestroy()
    {
        if (this.guiStateManager != null)
        {
            this.guiStateManager.OnStateChange -= this.OnStateChange;
        }
    }

    /// <summary>
    /// Card animation delays grow linearly: with initialCardDelay 0.2 and delayPerCard 0.1, the
    /// third card (count 2) starts at 0.4.
    /// </summary>
    protected override void SetUpCachedCards()
    {
        var missions = RAGameManager.FindInstance().GetAvailableMissions();

        int count = 0;

        foreach (var mission in missions)
        {
            var missionCard = Instantiate(this.itemPrefab, Vector3.zero, Quaternion.identity, this.content) as MissionCard;
            missionCard.ApplyMission(mission);
            missionCard.SetupAnimation(this.initialCardDelay + (this.delayPerCard * count));
            this.spawnedItems.Add(missionCard);

            count++;
        }
    }

    public override void HandleCancelButton()
    {
        guiStateManager.ChangeState(GUIState.Base);
    }

    /// <summary>
    /// The mission starts only after TweenSetting.ShrinkingDuration, so the closing animation plays
    /// first.
    /// </summary>
    public override void SelectItem(AbstractSelectableIcon item)
    {
        this.ClosePanel(false);

        var tween = DOVirtual.DelayedCall(TweenSetting.ShrinkingDuration, delegate
        {
            var gameManager = RAGameManager.FindInstance();
            MissionCard unwrappedCard = item as MissionCard;
            gameManager.StartSpecificMission(unwrappedCard.Mission);
            guiStateManager.ChangeState(GUIState.GoingToGame);
        });
    }
}
