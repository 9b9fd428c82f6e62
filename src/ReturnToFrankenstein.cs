using UnityEngine;

/// <summary>
/// On a limb dropped by the Frankenstein boss: after a while the limb walks back to the boss and,
/// once there, is taken back in, healing the boss by what is left of the limb.
/// </summary>
public class ReturnToFrankenstein : MonoBehaviour
{
    [SerializeField] private float returnDelay = 5f;
    [SerializeField] private float returnRange = 1.5f;

    private FrankensteinBoss frankenstein;
    private FrankensteinBoss.FrankensteinLimbData limbData;
    private Sprite restoreSprite;
    private IDamagable limbDamagable;
    private TreasureZombie limbZombie;
    private Pathfinding.AIPathDD pathfinder;
    private float returnStartTime;
    private bool returning;

    private void Awake()
    {
        limbDamagable = GetComponent<IDamagable>();
        limbZombie = GetComponent<TreasureZombie>();
        pathfinder = GetComponent<Pathfinding.AIPathDD>();
    }

    private void OnDisable()
    {
        clear();
    }

    public void SetFrankenstein(FrankensteinBoss boss, FrankensteinBoss.FrankensteinLimbData data, Sprite sprite)
    {
        frankenstein = boss;
        limbData = data;
        restoreSprite = sprite;
        returnStartTime = Time.time + returnDelay;
        returning = false;
    }

    private void Update()
    {
        if (frankenstein == null)
            return;

        // A destroyed limb or a boss gone from the field ends the return.
        if (!frankenstein.isActiveAndEnabled || (limbDamagable != null && limbDamagable.IsCompletelyDamaged))
        {
            clear();
            return;
        }

        if (Time.time < returnStartTime)
            return;

        var bossTransform = frankenstein.transform;
        if (!returning)
        {
            returning = true;
            if (limbZombie != null)
                limbZombie.SetForcedTarget(bossTransform);
        }

        if (limbZombie == null && pathfinder != null)
        {
            pathfinder.canMove = true;
            pathfinder.destination = bossTransform.position;
        }

        if (Vector2.Distance(transform.position, bossTransform.position) > returnRange)
            return;

        var boss = frankenstein;
        var data = limbData;
        var sprite = restoreSprite;
        clear();
        boss.ReturnLimb(this, limbDamagable, data, sprite);
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(transform);
    }

    private void clear()
    {
        if (limbZombie != null && returning)
            limbZombie.SetForcedTarget(null);
        frankenstein = null;
        limbData = null;
        restoreSprite = null;
        returning = false;
    }
}
