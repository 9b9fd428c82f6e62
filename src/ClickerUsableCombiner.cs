/*
 * Passes every position at which the listened-to ClickerUsable is used on to the
 * GenericEventAtPosition on this object, subscribing only while enabled.
 */
using UnityEngine;

public class ClickerUsableCombiner : MonoBehaviour
{
    [SerializeField] private ClickerUsable usableToListenTo;
    GenericEventAtPosition eventAtPosition;
    
    private void OnEnable()
    {
        eventAtPosition = GetComponent<GenericEventAtPosition>();
        usableToListenTo.UsedAtPosition += Use;
    }

    private void OnDisable()
    {
        usableToListenTo.UsedAtPosition -= Use;
    }

    private void Use(Vector3 position)
    {
        eventAtPosition.TriggerEventAtPosition(position);
    }
}
