/*
 * Declares an empty sealed component with no fields or behavior.
 */
using DG.Tweening;
using UnityEngine;

public sealed class JumpTesting : MonoBehaviour
{
}
