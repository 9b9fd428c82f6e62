using System.Collections;
using UnityEngine;

/// <summary>
/// Launches an airstrike at a world position: the plane flies over and BombCount strikes of the
/// airstrike prefab fall around the target, one after another.
/// </summary>
public class AirstrikeLauncher : MonoBehaviour
{
    [SerializeField] private GameObject airstrikePrefab;
    [SerializeField] private PlaneMover plane;
    [SerializeField] private int bombCount = 1;
    [SerializeField] private float spreadRadius = 1f;
    [SerializeField] private float firstBombDelay = 0.5f;
    [SerializeField] private float timeBetweenBombs = 0.1f;

    public GameObject AirstrikePrefab
    {
        get => airstrikePrefab;
        set => airstrikePrefab = value;
    }

    /// <summary>
    /// Without a plane the strikes fall at once.
    /// </summary>
    public PlaneMover Plane
    {
        get => plane;
        set => plane = value;
    }

    public int BombCount => bombCount;

    public void LaunchAirstrike(Vector3 target)
    {
        if (airstrikePrefab == null)
        {
            return;
        }

        if (plane != null)
        {
            plane.FlyOver(target);
        }

        StartCoroutine(dropBombs(target, plane != null ? firstBombDelay : 0f));
    }

    private IEnumerator dropBombs(Vector3 target, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        for (int i = 0; i < bombCount; i++)
        {
            // The first strike hits the target itself, the others spread around it.
            var offset = i == 0 ? Vector2.zero : Random.insideUnitCircle * spreadRadius;
            Instantiate(airstrikePrefab, target + (Vector3) offset, Quaternion.identity);

            if (timeBetweenBombs > 0f && i < bombCount - 1)
            {
                yield return new WaitForSeconds(timeBetweenBombs);
            }
        }
    }
}
