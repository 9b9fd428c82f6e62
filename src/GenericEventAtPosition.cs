using System;
using UnityEngine;

/// <summary>
/// Invokes events that take only a position with data consisting of position. Use in combination with click functionality.
/// </summary>
public class GenericEventAtPosition : MonoBehaviour
{
    [SerializeField] private Vector3UnityEvent eventOnMousePosition;
    private bool isActive = true;
    public bool IsActive { get => isActive; set => isActive = value; }
    public event Action<Vector3> TriggeredEventAtPosition;

    public void TriggerEventAtPosition(Vector3 position)
    {
        // While inactive, clicks are ignored.
        if (isActive)
        {
            eventOnMousePosition.Invoke(position);
            TriggeredEventAtPosition?.Invoke(position);
        }
    }
}
