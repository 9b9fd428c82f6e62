using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows the level-up bubble above a survivor that levels up: further level-ups of the same
/// survivor while it shows count on it (" x2", " x3"); it closes after its stay, or moves on to
/// the next survivor that levels up, counting from one again.
/// </summary>
public class LevelUpWorldSpaceFeedback : GameObjectSingleton<LevelUpWorldSpaceFeedback>
{
    [SerializeField] private LevelUpBubble bubble;
    [SerializeField] private Vector3 offset = new Vector3(0f, 1f, 0f);
    [SerializeField] private float stayDuration = 2f;

    private const float sameSurvivorDistance = 0.5f;
    private Vector3 shownAt;
    private Tween closeTween;

    protected override bool dontDestroyOnLoad => false;

    public void ShowEmission(Vector3 position)
    {
        if (bubble == null)
        {
            return;
        }

        if (!bubble.IsExpanded || (shownAt - position).sqrMagnitude > sameSurvivorDistance * sameSurvivorDistance)
        {
            bubble.Reset();
            shownAt = position;
            bubble.transform.position = position + offset;
        }
        bubble.AddLevelUp();

        closeTween?.Kill();
        closeTween = DOVirtual.DelayedCall(stayDuration, bubble.Reset);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        closeTween?.Kill();
    }
}
