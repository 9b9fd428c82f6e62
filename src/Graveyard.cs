/*
 * Sealed component with no fields or behaviour; only its type is present.
 */
using UnityEngine;

public sealed class Graveyard : MonoBehaviour
{
}
