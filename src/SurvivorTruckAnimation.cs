/*
 * Turns a movement vector into one of four directions, switches on only that direction's object
 * and passes the direction and the driving flag to the animator; any object or animator left
 * unassigned is skipped.
 */
using UnityEngine;

/// <summary>
/// Shows the truck from the side it drives to: one object per direction, and the direction on the
/// animator.
/// </summary>
public class SurvivorTruckAnimation : MonoBehaviour
{
    private static readonly int directionId = Animator.StringToHash("direction");
    private static readonly int drivingId = Animator.StringToHash("driving");

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject upObject;
    [SerializeField]
    private GameObject downObject;
    [SerializeField]
    private GameObject leftObject;
    [SerializeField]
    private GameObject rightObject;

    public void SetDirection(Direction direction)
    {
        SetActive(upObject, direction == Direction.Up);
        SetActive(downObject, direction == Direction.Down);
        SetActive(leftObject, direction == Direction.Left);
        SetActive(rightObject, direction == Direction.Right);
        if (animator != null)
        {
            // The animator gets the enum's integer value, so reordering the Direction enum changes
            // what the animator sees.
            animator.SetInteger(directionId, (int)direction);
        }
    }

    /// <summary>
    /// The direction a movement mostly goes in.
    /// </summary>
    public void SetDirection(Vector3 movement)
    {
        // A zero movement keeps the direction already shown, so a drive to the spot the truck
        // stands on keeps its facing.
        if (movement.sqrMagnitude <= 0f)
        {
            return;
        }
        // Ties go to the horizontal axis: (2, 2) faces Right, (-1, 3) faces Up, (0, -1) faces
        // Down.
        if (Mathf.Abs(movement.x) >= Mathf.Abs(movement.y))
        {
            SetDirection(movement.x >= 0f ? Direction.Right : Direction.Left);
        }
        else
        {
            SetDirection(movement.y >= 0f ? Direction.Up : Direction.Down);
        }
    }

    public void SetDriving(bool driving)
    {
        if (animator != null)
        {
            animator.SetBool(drivingId, driving);
        }
    }

    private static void SetActive(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }
}
