/*
 * Marker component carrying the GameObject that represents its hooked effect.
 */
using UnityEngine;

public class IsHooked : MonoBehaviour
{
    public GameObject EffectRepresentation;
}
