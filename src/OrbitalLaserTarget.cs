/*
 * Empty marker component placed on an enemy while an OrbitalLaser targets it.
 */
using UnityEngine;

public class OrbitalLaserTarget : MonoBehaviour
{
}
