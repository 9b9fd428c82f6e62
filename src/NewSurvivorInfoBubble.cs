/*
 * Points a bubble at the portrait of a survivor who joins during gameplay, and collapses it after
 * a set time or when the pointer enters it. Awake subscribes to the survivor manager's
 * SurvivorAdded event. The handler ignores additions outside the Game GUI state or when the
 * character panel has no spawned items. Otherwise, after a short delay, it finds the matching
 * portrait and targets its anchor point. ApplyCachedInformation then starts the timeout.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Represents the bubble that points at a newly added survivor in the character panel
/// </summary>
public class NewSurvivorInfoBubble : AbstractInfoBubble, IPointerEnterHandler
{
    [SerializeField]
    private float bubbleStayDuration;

    SurvivorManager survivorManager;
    CharacterPanel characterPanel;
    GUIStateManager guiStateManager;

    protected override void Awake()
    {
        base.Awake();

        characterPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterPanel>();
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        survivorManager.SurvivorAdded += SurvivorAdded;
    }

    private void OnDestroy()
    {
        if(survivorManager != null)
        {
            survivorManager.SurvivorAdded -= SurvivorAdded;
        }
    }

    Tween timeOutTween;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(timeOutTween != null)
        {
            // Killed without completing, so the timeout callback does not run; the panel is
            // collapsed directly here instead.
            timeOutTween.Kill(complete: false);
            SetPanelExpanded(false);
        }
    }

    private void SurvivorAdded(CharacterBehaviour character)
    {
        if (guiStateManager.CurrentState != GUIState.Game)
        {
            return;
        }

        if (characterPanel.SpawnedItems == null)
        {
            return;
        }

        if (characterPanel.SpawnedItems.Count == 0)
        {
            return;
        }

        // Small delay to ensure that the level up graphics updates
        DOVirtual.DelayedCall(0.1f, () =>
        {
            var portrait = characterPanel.SpawnedItems.FirstOrDefault(t => (t as CharacterPortrait).CharacterReference == character) as CharacterPortrait;

            // No portrait references the added character, so the bubble is not moved or shown.
            if (portrait == null)
            {
                return;
            }
            SetTarget(portrait.bubbleAnchorPoint.position);
        });
    }

    public override void ApplyCachedInformation()
    {
        // Any earlier timeout is killed first, so an older tween cannot collapse a bubble that was
        // just shown again.
        timeOutTween?.Kill();

        timeOutTween = DOVirtual.DelayedCall(bubbleStayDuration, () => SetPanelExpanded(false));
    }
}
