/*
 * Places a given object at a random point exactly radius away from the world point under the
 * screen center, found through the shared WorldMouseClicker looked up in Awake.
 */
using System;
using UnityEngine;

public class MoveToScreenCenter : MonoBehaviour
{
    private WorldMouseClicker mouseClicker;

    [SerializeField]
    private float radius;

    public float Radius { get => radius; set => radius = value; }

    private void Awake()
    {
        mouseClicker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorldMouseClicker>();
    }

    public void ToScreenCenter(GameObject go)
    {
        Vector3 centerWorldPos = mouseClicker.FindWorldPositionAtScreenTarget(WorldMouseClicker.ScreenCenterPosition());
        // normalized puts the offset on the circle's edge, so radius 3 always lands 3 units from
        // the center; the 2D offset has z 0.
        Vector3 randomOffset = UnityEngine.Random.insideUnitCircle.normalized * radius;
        Vector3 newPosition = centerWorldPos + randomOffset;

        go.transform.position = newPosition;
    }
}
