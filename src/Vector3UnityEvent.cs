/*
 * A UnityEvent that passes a Vector3 to its listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Serializable lets Unity save this event's listeners on its owner.
/// </summary>
[Serializable]
public class Vector3UnityEvent : UnityEvent<Vector3>
{
}
