/*
 * Moves a bubble's tail according to where mainTransform sits in its parent. Each frame, Update
 * picks a side from that local position. When the side changes, Tweener moves the pivot of
 * rectTran, the local position of target and the tail's rotation to that side's set values.
 * ForcePositionUpdate makes such a change jump instantly instead of tweening.
 */
using UnityEngine;
using DG.Tweening;

public class DynamicBubble : MonoBehaviour
{
    [SerializeField]
    [Header("Tail Positions")]
    Vector2 LowerTailPosition;
    [SerializeField]
    Vector2 RightTailPosition;
    [SerializeField]
    Vector2 UpperTailPosition;
    [SerializeField]
    Vector2 LeftTailPosition;

	/// <summary>
	/// Each pivot sits on the edge of the matching side; e.g. (0.5, 0) is bottom centre.
	/// </summary>
	Vector2 LowerTailPivot = new Vector2(0.5f, 0);
	Vector2 RightTailPivot = new Vector2(1, 0.5f);
	Vector2 UpperTailPivot = new Vector2(0.5f, 1);
	Vector2 LeftTailPivot = new Vector2(0, 0.5f);

	[SerializeField]
	float innerPadding = 10;

	[SerializeField]
	[Header("Tween")]
    private float tweenDuration;
    [SerializeField]
    private Ease tweenEase;
    [Header("Transforms")]
    [SerializeField]
	private RectTransform rectTran;
	[SerializeField]
	private RectTransform target;
	[SerializeField]
	private Transform tailTransform;
	[SerializeField]
	private Transform mainTransform;
    [SerializeField]
    private Transform leftThreshhold;
    [SerializeField]
    private Transform rightThreshhold;
    [SerializeField]
    private Transform upThreshhold;
    [SerializeField]
    private Transform downThreshhold;

    private Direction currentDirection = Direction.Down;

    public bool ForcePositionUpdate;

	private void Update()
    {
        var mainPos = mainTransform.localPosition;
        // Right wins only when x dominates y and clears innerPadding. With padding 10, (30, 5)
        // gives Right, while (5, 8) matches no branch and the current side is kept.
        if (mainPos.x > Mathf.Abs(mainPos.y)
            && mainPos.x > innerPadding)
        {
            if (currentDirection != Direction.Right)
            {
                Tweener(RightTailPivot, RightTailPosition, 0, ForcePositionUpdate);
                currentDirection = Direction.Right;
            }
        }
        else if (Mathf.Abs(mainPos.x) > Mathf.Abs(mainPos.y)
            && mainPos.x < -innerPadding)
        {
            if (currentDirection != Direction.Left)
            {
                Tweener(LeftTailPivot, LeftTailPosition, 180, ForcePositionUpdate);
                currentDirection = Direction.Left;
            }
        }
        else if (mainPos.y > innerPadding)
        {
            if (currentDirection != Direction.Up)
            {
                Tweener(UpperTailPivot, UpperTailPosition, 90, ForcePositionUpdate);
                currentDirection = Direction.Up;
            }
        }
        else if (mainPos.y < -innerPadding)
        {
            if (currentDirection != Direction.Down)
            {
                Tweener(LowerTailPivot, LowerTailPosition, -90, ForcePositionUpdate);
                currentDirection = Direction.Down;
            }
        }

        // Cleared every frame, so a forced update applies only to a change detected in this same
        // frame.
        ForcePositionUpdate = false;
    }

    private void Tweener(Vector2 pivot, Vector2 pos, float tailRotation, bool instant)
    {
        if (instant)
        {
            rectTran.pivot = pivot;
            target.localPosition = pos;
            tailTransform.eulerAngles = Vector3.forward * tailRotation;
            return;
        }

		// SetUpdate(true) runs these tweens independent of Time.timeScale, so they still play
		// while time is scaled to zero.
		rectTran.DOPivot(pivot, tweenDuration).SetEase(tweenEase).SetUpdate(true);
		target.DOLocalMove(pos, tweenDuration).SetEase(tweenEase).SetUpdate(true);
		DOVirtual.DelayedCall(tweenDuration * 0.25f, () => { tailTransform.eulerAngles = Vector3.forward * tailRotation; }).SetUpdate(true);
    }
}
