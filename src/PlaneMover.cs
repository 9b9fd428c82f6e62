using DG.Tweening;
using UnityEngine;

/// <summary>
/// Flies a plane over a world position: each fly-over spawns a plane that crosses the target after
/// timeToTarget seconds and is removed once it has left on the other side.
/// </summary>
public class PlaneMover : MonoBehaviour
{
    [SerializeField] private GameObject planePrefab;
    [SerializeField] private Vector3 flyDirection = new Vector3(1f, 0.5f, 0f);
    [SerializeField] private float speed = 40f;
    [SerializeField] private float timeToTarget = 0.5f;
    [SerializeField] private VariableSound flyOverSound;

    public void FlyOver(Vector3 target)
    {
        if (planePrefab == null)
        {
            return;
        }

        var direction = flyDirection.sqrMagnitude > 0f ? flyDirection.normalized : Vector3.right;
        var halfPath = direction * (speed * timeToTarget);
        var start = target - halfPath;
        var end = target + halfPath;

        var plane = Instantiate(planePrefab, start, Quaternion.identity);
        var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        plane.transform.rotation = Quaternion.Euler(0f, 0f, angle);

        if (flyOverSound != null)
        {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(flyOverSound, target);
        }

        plane.transform.DOMove(end, timeToTarget * 2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (plane != null)
            {
                Destroy(plane);
            }
        });
    }
}
