using UnityEngine;

/// <summary>
/// A base visit of the tutorial: starts once, as soon as the tutorial is active and in the stage
/// this visit belongs to, and talks through the teacher bubble.
/// </summary>
public abstract class AbstractBaseTutorial : MonoBehaviour
{
    protected TeacherBubble teacherBubble;
    protected TutorialManager tutorialManager;

    private bool started;

    protected abstract bool IsCorrectMission { get; }

    protected abstract void StartImpl();

    protected virtual void Start()
    {
        tutorialManager = GameObjectSingleton<TutorialManager>.Instance;
        teacherBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<TeacherBubble>();
    }

    protected virtual void Update()
    {
        // The stage changes during the run (mission adjusters, day tutorials), so it is checked
        // every frame until this visit has started.
        if (started || tutorialManager == null || !tutorialManager.Active || !IsCorrectMission)
        {
            return;
        }
        started = true;
        StartImpl();
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Hides the teacher; the visit itself goes on listening for its events.
    /// </summary>
    protected void Close()
    {
        if (teacherBubble != null)
        {
            teacherBubble.Hide();
        }
    }
}
