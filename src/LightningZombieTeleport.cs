/*
 * Makes an enemy blink around in bursts. Each enable starts a coroutine that waits
 * teleportFrequency seconds, then makes numberOfJumps + 1 dashes a quarter second apart. Each dash
 * goes to the walkable point nearest a random spot at distance range, with a sound, the trail and
 * a burst effect. Pathfinding is off during each 0.05 s dash tween and back on when it ends. The
 * coroutine then schedules the trail's shutdown and starts the next cycle itself.
 */
using System.Collections;
using DG.Tweening;
using Pathfinding;
using UnityEngine;

public class LightningZombieTeleport : MonoBehaviour
{
    private AIPathDD pathfinder;
    [SerializeField] private int numberOfJumps;
    [SerializeField] private float teleportFrequency;

    [SerializeField] private float range;

    [SerializeField] private TrailRenderer trail;

    [SerializeField] private VariableSound jumpSound;

    [SerializeField] private GameObject electroBurstPrefab;

    void Start()
    {
        pathfinder = GetComponent<AIPathDD>();
    }

    private void OnEnable()
    {
        teleport();
    }

    void teleport()
    {
        StartCoroutine(delayTeleport());
    }

    private IEnumerator delayTeleport()
    {
        yield return new WaitForSeconds(teleportFrequency);

        // Because of the <=, numberOfJumps 3 gives four dashes.
        for (int i = 0; i <= numberOfJumps; i++)
        {
            yield return new WaitForSeconds(0.25f);
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(jumpSound, transform.position);
            this.trail.enabled = true;

            pathfinder.enabled = false;
            
            var target = PathfindingHelper.ClosestPosition((Vector2)transform.position + Random.insideUnitCircle.normalized * range);
            var tween = transform.DOMove(target, 0.05f);
            Instantiate(electroBurstPrefab, transform.position, Quaternion.identity);
            tween.OnComplete(() =>
            {
                pathfinder.enabled = true;
            });
        }

        StartCoroutine(delayDisableTrail());
        // Each cycle starts a new coroutine, so the loop continues until the GameObject is
        // deactivated or destroyed.
        teleport();
    }

    private IEnumerator delayDisableTrail()
    {
        yield return new WaitForSeconds(0.5f);
        trail.enabled = false;
    }
}
