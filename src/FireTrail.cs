using UnityEngine;

/// <summary>
/// Marks a placed piece of a fire trail, so that no second piece is placed on top of it.
/// </summary>
public class FireTrail : MonoBehaviour
{
}
