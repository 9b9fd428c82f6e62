/*
 * Holds no data or behaviour; only its presence on a GameObject carries meaning.
 */
using UnityEngine;

public sealed class TutorialAirstrikeTreeMarker : MonoBehaviour
{
}
