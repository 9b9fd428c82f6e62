/*
 * Empty marker; BossKeyLoot destroys itself whenever any object with this component exists.
 */
using UnityEngine;

public sealed class Boss : MonoBehaviour
{
    
}
