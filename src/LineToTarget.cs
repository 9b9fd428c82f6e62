/*
 * In each late update it picks a line end point and either draws from the character's position
 * plus an offset to that point or hides the renderer. An explicit shoot target takes priority.
 * Otherwise the current target is used only when showCurrentTarget is on.
 */
using UnityEngine;

/// <summary>
/// Draws a line from the survivor to where it is told to shoot, or, when showCurrentTarget is set,
/// to its current target; hidden otherwise.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LineToTarget : MonoBehaviour
{
    [SerializeField] private bool showCurrentTarget;
    [SerializeField] private Vector3 startOffset;

    public bool useShootTarget;
    public Vector3 shootTargetPosition;

    private LineRenderer lineRenderer;
    private CharacterBehaviour character;

    private void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        character = GetComponentInParent<CharacterBehaviour>();
        lineRenderer.positionCount = 2;
        lineRenderer.enabled = false;
    }

    private void OnDisable()
    {
        // Disabling clears the shoot-target request, so a re-enabled component stays hidden until
        // it is told again.
        useShootTarget = false;
        lineRenderer.enabled = false;
    }

    private void LateUpdate()
    {
        var hasTarget = tryGetTarget(out var target);
        lineRenderer.enabled = hasTarget;
        if (!hasTarget)
            return;

        var start = (character != null ? character.Position : transform.position) + startOffset;
        lineRenderer.SetPosition(0, start);
        lineRenderer.SetPosition(1, target);
    }

    private bool tryGetTarget(out Vector3 target)
    {
        if (useShootTarget)
        {
            target = shootTargetPosition;
            return true;
        }

        target = default;
        if (!showCurrentTarget || character == null)
            return false;

        var current = character.CurrentTarget;
        // The Equals check also catches a destroyed Unity object behind the interface, which a
        // plain null comparison misses.
        if (current == null || current.Equals(null))
            return false;

        target = current.Position;
        return true;
    }
}
