/*
 * Drops a set number of supply crates around the world point under the screen centre. For each
 * drop it picks a position, snaps it with PathfindingHelper and sends the plane to fly over it. A
 * coroutine then creates the crate half a second later at that spot, snapping it again.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class Airdropper : MonoBehaviour
{
    [SerializeField] private GameObject dropPrefab;
    [SerializeField] private PlaneMover planeMover;
    [SerializeField] private float radius;
    [SerializeField] private int amount;
    
    private WorldMouseClicker mouseClicker;

    public void IncreaseAmount(int value)
    {
        amount += value;
    }

    public void DecreaseAmount(int value)
    {
        amount -= value;
    }
    
    private void Start()
    {
        mouseClicker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorldMouseClicker>();
    }

    public void SpawnDrops(Vector3 center)
    {
        for (int i = 0; i < amount; i++)
        {
            // The base point is a random direction scaled to exactly radius, so with radius 5 it
            // lies 5 units from the screen-centre hit; the cast to Vector3 gives the offset a z of
            // 0.
            var clickPosition = mouseClicker.FindWorldPositionAtScreenTarget(WorldMouseClicker.ScreenCenterPosition(-10)) + (Vector3)(Random.insideUnitCircle.normalized * radius);
            // A second offset of up to radius is added, so with radius 5 a drop lands 0 to 10
            // units from the hit. Casting to Vector2 and back sets z to 0 before snapping.
            var positionToSpawn = PathfindingHelper.ClosestPosition((Vector3) ((Vector2) clickPosition + Random.insideUnitCircle * radius));
            planeMover.FlyOver(positionToSpawn);
            StartCoroutine(delayContainerDrop(positionToSpawn));
        }
    }
    
    private IEnumerator delayContainerDrop(Vector3 positionToSpawn)
    {
        yield return new WaitForSeconds(0.5f);
        Instantiate(dropPrefab, PathfindingHelper.ClosestPosition(positionToSpawn), Quaternion.identity);
    }
}
