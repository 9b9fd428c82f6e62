/*
 * Declares an empty sealed component with no fields or behavior of its own.
 */
using UnityEngine;

public sealed class TongueWrap : MonoBehaviour
{
}
