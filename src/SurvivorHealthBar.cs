/*
 * Sizes a survivor's health bar by display mode. In compact mode it stays small, in detailed mode
 * it stays large with its text shown, and in expandable mode it grows on hover and shrinks after a
 * delay. The mode comes from HealthBarDisplaySetting unless a forced inspector value is set, and
 * every mode change re-applies the size. Height changes tween the RectTransform's sizeDelta and
 * keep its width.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// This scripts is responsible for whether a <see cref="SurvivorHealthBarMode.health"/>
/// bar turns 'thicker'
/// </summary>
public class SurvivorHealthBar : MonoBehaviour
{
    [SerializeField] private bool forceState = false;
    [ShowIf("forceState", true)]
    [SerializeField] private SurvivorHealthBarMode forcedState = SurvivorHealthBarMode.health_compact;
    [SerializeField] private float smallHeight = 4;
    [SerializeField] private float largeHeight = 10;

    [SerializeField] private Ease tweenEase;
    [SerializeField] private float tweenDuration;
    [SerializeField] private float hoverStayTime = 3f;


    [SerializeField] GameObject textObject;

    CharacterBehaviour character;
    RectTransform myTran;

    private float stayTimeRemaining;

    SurvivorHealthBarMode mode;

    void OnEnable()
    {
        myTran = GetComponent<RectTransform>();
        character = GetComponentInParent<CharacterBehaviour>();

        if (forceState)
        {
            OnModeUpdated(forcedState);
        }
        else
        {
            // Removing before adding keeps a single subscription when the component is enabled
            // repeatedly.
            HealthBarDisplaySetting.OnModeUpdated -= OnModeUpdated;
            HealthBarDisplaySetting.OnModeUpdated += OnModeUpdated;
            OnModeUpdated(HealthBarDisplaySetting.currentMode);
        }
    }

    private void OnDestroy()
    {
        HealthBarDisplaySetting.OnModeUpdated -= OnModeUpdated;
    }

    private void OnModeUpdated(SurvivorHealthBarMode _mode)
    {
        mode = _mode;
        // Only expandable mode leaves the component enabled, so Update runs only in that mode.
        enabled = mode == SurvivorHealthBarMode.health_expandable;

        CheckBar();
    }

    public void MouseHovered()
    {
        // The bar expands only when the countdown has run out; a repeat hover just resets it to
        // hoverStayTime (3 s by default).
        if (stayTimeRemaining <= 0)
            SetBarExpand(true);

        stayTimeRemaining = hoverStayTime;
    }

    void Update()
    {
        if (mode != SurvivorHealthBarMode.health_expandable)
        {
            return;
        }

        // A missing or fully damaged character freezes the countdown, so the bar keeps its current
        // size.
        if (character == null || character.IsCompletelyDamaged)
            return;

        if (stayTimeRemaining > 0)
        {
            stayTimeRemaining -= Time.deltaTime;

            if (stayTimeRemaining <= 0)
            {
                SetBarExpand(false);
            }
        }
    }

    public void CheckBar(bool instant = false)
    {
        bool expanded = mode == SurvivorHealthBarMode.health_detailed;
        SetBarExpand(expanded, instant);
    }

    public void SetBarExpand(bool expanded, bool instant = false)
    {
        if (textObject != null)
            textObject.SetActive(expanded);

        float endHeight = expanded ? largeHeight : smallHeight;
        // When instant is true, a zero-length tween is used instead of setting the size directly.
        myTran.DOSizeDelta(new Vector2(myTran.sizeDelta.x, endHeight), instant ? 0 : tweenDuration).SetEase(tweenEase);
    }
}
