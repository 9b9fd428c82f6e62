/*
 * Removes this component from its object as soon as it wakes.
 */
using UnityEngine;

public class ResizeRectForSwitch : MonoBehaviour
{
    [SerializeField] private Vector2 targetSize;
    private void Awake()
    {
        Destroy(this);
    }
}
