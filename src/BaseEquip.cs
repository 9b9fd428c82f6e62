/*
 * Component with no members of its own; it adds no behaviour.
 */
using UnityEngine;

public sealed class BaseEquip : MonoBehaviour
{
}
