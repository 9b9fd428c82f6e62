/*
 * Drives the tutorial teacher inside an expandable info bubble. It moves the teacher between the
 * left, right and center pivots, swaps the sprite and eye objects, and routes text to the speech
 * bubble for that position. Say does nothing until one of the move methods has chosen a bubble.
 * GenericClickableHint shows text and, once the speech reports it is done, arms a one-shot click
 * action with a fading prompt. While the bubble is expanded, Update fires that action on mouse or
 * submit input. Moves and fades use SetUpdate(true), so they ignore Time.timeScale.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This scripts handles the school bubble (the thing containing teacher)
/// </summary>
public class TeacherBubble : AbstractInfoBubble
{
    // constants:
    private const float transitionDuration = 1f / 2f; // 0.5

    // variables:
    // serialized:
    //position
    [SerializeField] private RectTransform teacher;
    [SerializeField] private Image teacherImage;
    [SerializeField] private RectTransform teacherLeftPivot;
    [SerializeField] private RectTransform teacherRightPivot;
    [SerializeField] private RectTransform teacherCenterPivot;

    //speech bubbles
    [SerializeField] private TeacherSpeechBubble leftSpeechBubble;
    [SerializeField] private TeacherSpeechBubble rightSpeechBubble;
    [SerializeField] private TeacherSpeechBubble centerSpeechBubble;

    TeacherSpeechBubble currentSpeechBubble;

    //input
    private readonly int confirmKey = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UISubmit);

    InputInformation inputInformation;

    //sprites
    [SerializeField] private Sprite middleSprite;
    [SerializeField] private Sprite sideSprite;
    [SerializeField] private GameObject centerEyes;
    [SerializeField] private GameObject sideEyes;
    [SerializeField] private GameObject hole;
    [SerializeField] private GameObject holeFill;
    [SerializeField] private Transform holeTransform;
    Vector3 defaultScale;

    //prompt
    [SerializeField] private CanvasGroup clickPrompt;
    private Action ClickEvent;

    protected override void Awake()
    {
        base.Awake();
        // Cached so that SetHoleScaleMultiplier scales from the original size, not from an earlier
        // multiple.
        defaultScale = holeTransform.localScale;
        
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
    }

    [Sirenix.OdinInspector.Button]
    public void TeacherGoToMiddle()
    {
        SetHoleScaleMultiplier(1);
        TweenTeacher(teacherCenterPivot.localPosition, centerSpeechBubble, Vector3.one, middleSprite, false);
    }

    [Sirenix.OdinInspector.Button]
    public void TeacherGoLeft()
    {
        SetHoleScaleMultiplier(1);
        // An x scale of -1 mirrors the side sprite; the click prompt gets the same scale, so it
        // mirrors too.
        TweenTeacher(teacherLeftPivot.localPosition, leftSpeechBubble, new Vector3(-1, 1, 1), sideSprite, true);
    }

    [Sirenix.OdinInspector.Button]
    public void TeacherRight()
    {
        SetHoleScaleMultiplier(1);
        TweenTeacher(teacherRightPivot.localPosition, rightSpeechBubble, new Vector3(1, 1, 1), sideSprite, true);
    }

    public void SetHoleScaleMultiplier(float factor)
    {
        holeTransform.localScale = defaultScale * factor;
    }

    private void TweenTeacher(Vector3 destination, TeacherSpeechBubble bubble, Vector3 scale, Sprite sprite, bool useHole)
    {
        if (currentSpeechBubble != null)
            currentSpeechBubble.Hide();

        teacher.DOLocalMove(destination, transitionDuration).SetUpdate(true);
        // The sprite, flip and prompt scale swap after 0.25 s, halfway through the 0.5 s move.
        DOVirtual.DelayedCall(0.25f, () =>
        {
            teacherImage.sprite = sprite;
            teacher.localScale = scale;
            clickPrompt.transform.localScale = scale;
        });

        // Side positions show the hole and side eyes; the center shows the filled hole and center
        // eyes.
        hole.SetActive(useHole);
        holeFill.SetActive(!useHole);
        sideEyes.SetActive(useHole);
        centerEyes.SetActive(!useHole);

        // This bubble becomes the target for later Say calls and is hidden on the next move.
        currentSpeechBubble = bubble;
    }

    public void Say(string toSay, Action callback = null)
    {
        if (currentSpeechBubble == null)
        {
            return;
        }

        currentSpeechBubble.Hide();
        currentSpeechBubble.Say(toSay, callback);
    }

    public void Show()
    {
        SetPanelExpanded(true, false);
    }

    public void MoveToCenter()
    {
        GetComponent<RectTransform>().DOLocalMove(Vector3.zero, transitionDuration).SetUpdate(true);
    }

    public void MoveTo(Vector3 destination)
    {
        GetComponent<RectTransform>().DOMove(destination, transitionDuration).SetUpdate(true);
    }

    protected override void OnClose()
    {
        MoveToCenter();
        // Closing returns the bubble to the center and the teacher to the middle pose.
        TeacherGoToMiddle();
    }

    public override void ApplyCachedInformation()
    {
    }

    private void Update()
    {
        if (IsExpanded == false)
        {
            return;
        }

        // GetMouseButton reports a held button, so this fires every frame while held, but
        // ClickEvent is cleared after its first call.
        if (Input.GetMouseButton(0) || inputInformation.GetButton(confirmKey, true))
            HandleClick();
    }

    public void HandleClick()
    {
        if (ClickEvent != null)
        {
            ClickEvent();
            clickPrompt.DOFade(0, transitionDuration).SetUpdate(true);
        }
        // Cleared even when already null, so each armed action runs at most once.
        ClickEvent = null;
    }

    public void ShowClickPrompt()
    {
        clickPrompt.DOFade(1, transitionDuration).SetUpdate(true);
    }
    
    public void GenericClickableHint(string text, Action _clickCallback)
    {
        // Speech starts after half the transition duration, 0.25 s.
        DOVirtual.DelayedCall(transitionDuration / 2, () =>
        {
            Say(text, () =>
            {
                ShowClickPrompt();
                // The action is armed only when the speech callback runs, so clicks before then do
                // nothing.
                ClickEvent = _clickCallback;
            });
        });
    }
}
