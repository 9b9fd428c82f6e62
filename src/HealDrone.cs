/*
 * A drone that, every heal interval, sends a pooled HealingBullet to an injured character within
 * healRange. Its heal amount and firing rate scale with the buffs on its EntityBuffs component.
 * The target is rechecked at most every 3 seconds and re-picked right after each shot. The drone
 * destroys itself when a wave is won or the game finishes.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class HealDrone : MonoBehaviour
{
    /// <summary>
    /// Static, so every drone shares this one results buffer for its overlap queries instead of
    /// allocating a new one.
    /// </summary>
    private readonly static List<Collider2D> overlapCache = new();

    [SerializeField]
    private float healIntervall;

    [SerializeField]
    private float healRange;

    [SerializeField]
    private AudioSource audioSource;

    private EntityBuffs buffs;

    [SerializeField]
    private GameObject bulletPrefab;

    [SerializeField]
    private float bulletspeed;
    private CharacterBehaviour currentTarget;
    private readonly float searchRadius = 40;

    [SerializeField]
    private int healAmount;

    [SerializeField]
    private LayerMask targetSearchLayer;

    private RAGameManager gameManager;

    private float lastAttackTime;
    private float lastUnitCacheTime;

    private DroneMovement droneMovement;
    private Transform myTransform;
    [SerializeField]
    private VariableSound shootSound;

    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();
    public BuffAccounting BuffAccounting { get; } = new BuffAccounting();
    private readonly List<CharacterBehaviour> characterChache = new();

    public int HealAmount
    {
        get => healAmount;
        set => healAmount = value;
    }

    /// <summary>
    /// The getter divides the base interval by 1 plus the HealDroneSpeed buff sum, so 2 s with a
    /// 0.5 buff gives about 1.33 s; the setter writes the unbuffed base.
    /// </summary>
    public float AttackInvervall
    {
        get
        {
            float buff = 1f + buffs.BuffAccounting.ReadBuffSum(BuffAccounting.BuffType.HealDroneSpeed);
            return healIntervall / buff;
        }
        set => healIntervall = value;
    }

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWon += DestroyDrone;
        gameManager.GameFinished += DestroyDroneAtEnd;
        buffs = GetComponent<EntityBuffs>();
        myTransform = transform;
        droneMovement = GetComponent<DroneMovement>();
        contactFilter2D.SetLayerMask(targetSearchLayer);
        // lastUnitCacheTime starts at 0, so this first search is skipped while game time is still
        // within 3 seconds.
        SearchTarget();
    }

    private void DestroyDroneAtEnd(bool won)
    {
        DestroyDrone(0);
    }

    private void DestroyDrone(int waveNumber)
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveWon -= DestroyDrone;
            gameManager.GameFinished -= DestroyDroneAtEnd;
        }
    }

    private void SearchTarget()
    {
        const float UnitCacheTimer = 3f;

        // Limits searches to one per 3 seconds; the timestamp is refreshed on every call that gets
        // past this check.
        if (Time.time - lastUnitCacheTime <= UnitCacheTimer)
        {
            return;
        }

        // A target still within range is kept, even if it has been fully healed since.
        if ((currentTarget != null && Vector3.Distance(currentTarget.Position, myTransform.position) > healRange) || currentTarget == null)
        {
            currentTarget = findTargets();
        }

        lastUnitCacheTime = Time.time;
    }

    private void FindNewTarget()
    {
        SearchTarget();
    }

    /// <summary>
    /// Collects characters on the target layer within healRange whose health is below max. It
    /// prefers the lowest max health, then the least missing health: of two 100-max characters
    /// missing 10 and 40, the one missing 10 wins. Returns null when nobody is hurt.
    /// </summary>
    private CharacterBehaviour findTargets()
    {
        int overlapCount = Physics2D.OverlapCircle(myTransform.position, healRange, contactFilter2D, overlapCache);
        characterChache.Clear();
        for (int i = 0; i < overlapCount; i++)
        {
            if (overlapCache[i].TryGetComponent(out CharacterBehaviour characterBehaviour))
            {
                CharacterStats stats = characterBehaviour.Character.Stats;

                if (stats.CurrentHealth < stats.MaxHealth)
                {
                    characterChache.Add(characterBehaviour);
                }
            }
        }

        return characterChache.OrderBy(t => t.Character.Stats.MaxHealth).ThenBy(t => t.Character.Stats.MaxHealth - t.Character.Stats.CurrentHealth).FirstOrDefault();
    }

    private void Update()
    {
        SearchTarget();

        if (currentTarget == null)
        {
            return;
        }

        // Squared distances avoid a square root; a target out of range waits here until the next
        // throttled search replaces it.
        if ((myTransform.position - currentTarget.Position).sqrMagnitude > healRange * healRange)
        {
            return;
        }

        // A heal fires only once strictly more than the buffed interval has passed since the last
        // one.
        if (Time.time - lastAttackTime <= AttackInvervall)
        {
            return;
        }

        lastAttackTime = Time.time;

        healTarget(currentTarget);
    }

    private void healTarget(CharacterBehaviour currentTarget)
    {
        Transform bulletInstance = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(bulletPrefab.transform, t => { t.SetPositionAndRotation(transform.position, myTransform.rotation); }, true);

        Vector2 direction;
        Vector3 myPos = myTransform.position;
        direction.x = currentTarget.Position.x - myPos.x;
        direction.y = currentTarget.Position.y - myPos.y;

        // The heal equals HealAmount times 1 plus the DroneHealAmount buff sum, so 10 with a 0.5
        // buff gives 15.
        float divValue = HealAmount + (HealAmount * buffs.BuffAccounting.ReadBuffSum(BuffAccounting.BuffType.DroneHealAmount));
        Damage d = new Damage
        {
            damage = divValue,
            damageType = DamageType.Normal,
            direction = direction
        };

        HealingBullet healingBullet;
        // bulletPrefab must carry a HealingBullet, because ShootBullet below is called on it
        // unconditionally.
        bulletInstance.TryGetComponent(out healingBullet);

        if (healingBullet is AbstractBullet bullet)
        {
            if (currentTarget != null)
            {
                bullet.SetSpecificTarget(currentTarget);
            }
            bullet.SetWeaponBuffs(BuffAccounting);
        }

        Collider2D[] ignoreColliders = new Collider2D[0];

        // HealingBullet counts this value down by elapsed seconds, so 3 * bulletspeed acts as the
        // bullet's lifetime.
        healingBullet.ShootBullet(ignoreColliders, direction.normalized, bulletspeed, d, 3 * bulletspeed, currentTarget);

        playVariableSound(shootSound);

        // Retargets right after each shot, bypassing the 3-second throttle.
        this.currentTarget = findTargets();
    }

    private void playVariableSound(VariableSound varSound)
    {
        if (varSound == null)
        {
            return;
        }

        var v = varSound.GetNewSound();
        if (v.clip == null)
        {
            return;
        }

        audioSource.clip = v.clip;
        audioSource.pitch = v.pitch;
        // Shot sounds play at a fifth of the chosen variant's volume.
        audioSource.volume = v.volume * 0.2f;
        audioSource.loop = false;
        audioSource.Play();
    }
}
