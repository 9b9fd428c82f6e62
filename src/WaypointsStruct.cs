using System;
using UnityEngine;

/// <summary>
/// One path through the scene, as the transforms to walk along in order.
/// </summary>
[Serializable]
public struct WaypointsStruct
{
    public Transform[] DestinationTransform;
}
