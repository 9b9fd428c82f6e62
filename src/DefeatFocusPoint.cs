/*
 * On Awake, asks SingletonLookup for the instance of this type and discards the result.
 */
using UnityEngine;

public class DefeatFocusPoint : MonoBehaviour
{
    private void Awake()
    {
        SingletonLookup.Instance.InstanceOfType<DefeatFocusPoint>();
    }
}
