/*
 * An empty component type with no fields, methods or behaviour of its own.
 */
using UnityEngine;

public sealed class IgnoreUsableGrouping : MonoBehaviour
{
}
