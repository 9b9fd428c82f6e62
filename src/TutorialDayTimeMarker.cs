/*
 * Holds no data; NightHint finds it by type to point the teacher bubble at its rectangle.
 */
using UnityEngine;

public sealed class TutorialDayTimeMarker : MonoBehaviour
{
}
