/*
 * Shows a two-step hint when the specialization panel opens after the main tutorial is done. On
 * opening, if the spec tutorial is not yet marked complete, the first hint appears after half a
 * second of real time. Its click shows a second hint pointing at the first toggle, and that click
 * marks the spec tutorial complete and hides the bubble.
 */
using DG.Tweening;
using UnityEngine;

public class SpecializationTutorial : MonoBehaviour
{
    private MetaTreePanel specPanel;
    private TutorialManager tutorialManager;
    private TeacherBubble teacherBubble;

    private void Start()
    {
        tutorialManager = GameObjectSingleton<TutorialManager>.Instance;
        teacherBubble = FindObjectOfType<TeacherBubble>();
        specPanel = FindObjectOfType<MetaTreePanel>();
        specPanel.OnOpenStateChanged += OnOpenStateChanged;
    }

    private void OnDestroy()
    {
        if (specPanel != null)
        {
            specPanel.OnOpenStateChanged -= OnOpenStateChanged;
        }
    }

    private void OnOpenStateChanged(bool open)
    {
        if (!open)
        {
            return;
        }

        // Closing the panel is ignored. Both checks read saved flags, so the hint stops appearing
        // once Finish has stored completion.
        if (!TutorialManager.IsSpecTutorialComplete && TutorialManager.IsTutorialComplete)
        {
            DOVirtual.DelayedCall(.5f, () => FirstHint(), true);
        }
    }

    private void FirstHint()
    {
        teacherBubble.Show();
        teacherBubble.TeacherGoToMiddle();
        teacherBubble.MoveToCenter();

        teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_specialization_start"), () => SecondHint());
    }

    private void SecondHint()
    {
        // Points at the first toggle the panel spawned, so at least one toggle must exist when
        // this hint runs.
        var firstToggle = specPanel.SpawnedToggles[0];
        var rt = firstToggle.GetComponent<RectTransform>();
        
        teacherBubble.TeacherRight();
        teacherBubble.MoveTo(rt.position);
        teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_specialization_end"), () => Finish());
    }

    private void Finish()
    {
        GameObjectSingleton<TutorialManager>.Instance.SetSpecTutorialAsComplete();
        teacherBubble.Hide();
    }
}
