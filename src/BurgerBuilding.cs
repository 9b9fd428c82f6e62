/*
 * An empty sealed component with no members or behaviour of its own.
 */
using UnityEngine;

public sealed class BurgerBuilding : MonoBehaviour
{

}
