/*
 * Target handler for IEnemy targets that positions the character and attacks with its equipped
 * weapon. The bid rises with nearness and doubles within weapon range (ranged weapons also need
 * sight), then it is raised to 1.2 and scaled by the enemy's priority and EnemyPriorityMultiplier.
 * HandleImpl checks sight and calls fightPosition, which closes in, holds or backs off, then calls
 * fightAgainst when in range. fightAgainst picks a melee or ranged attack through useRanged. A
 * weapon counts as ranged when its BulletSpeed is positive, and sight uses SightCheck with a
 * radius taken from the bullet prefab's circle collider.
 */
using UnityEngine;

public class FightHandler : AbstractTargetHandler<IEnemy>
{
    public int EnemyPriorityMultiplier { get; set; } = 1;
    private float cachedBulletRadius = -1;

    private Collider2D[] myColliders;

    [SerializeField] private LayerMask sightCheckLayerMask;

    [SerializeField] Transform muzzleTransform;

    private Transform lastBulletPrefab;


    void Start()
    {
        myColliders = GetComponentsInChildren<Collider2D>();
    }

    protected override bool IsValidTargetImpl(IEnemy target)
    {
        // Valid only for an enemy with positive priority that is not fully damaged and whose
        // position is reachable, and only while the character holds a weapon.
        return target.Priority > 0 && !target.IsCompletelyDamaged &&
                CharacterResponsibleFor.Character.Stats.WeaponItemSlot != null &&
                CharacterResponsibleFor.Position.IsReachableFrom(target.Position);
    }

    protected override float GetPriorityImpl(IEnemy target)
    {
        // An unarmed character bids 0 rather than being excluded, and IsValidTargetImpl rejects
        // the target anyway.
        if (CharacterResponsibleFor.Character.Stats.WeaponItemSlot == null) return 0;
        return enemyThreatLevel(target);
    }

    private float enemyThreatLevel(IEnemy target)
    {
        // Example: nearness 2, doubled in range to 4, gives 4^1.2 ≈ 5.28; times enemy priority 3
        // and multiplier 1 this is about 15.8.
        return Mathf.Pow(nearnessScoreBasedOnWeapon(target), 1.2f) * target.Priority * EnemyPriorityMultiplier;
    }

    private float nearnessScoreBasedOnWeapon(ICharacterTarget target)
    {
        WeaponInstance characterWeapon = CharacterResponsibleFor.Character.Stats.WeaponItemSlot;
        float distance = distanceToTarget(target);

        float nearnessScore = Mathf.Pow(1f / distance * 10, 1.05f);

        // Outside weapon range the score is the base nearness. Inside range a melee weapon always
        // doubles it, and a ranged weapon doubles it only with line of sight.
        if (!(distance <= characterWeapon.Range)) return nearnessScore;
        if (!isRangedWeapon(characterWeapon) || isInSight(target)) return nearnessScore * 2;

        return nearnessScore;
    }

    public bool IsSecondary { get; set; } = false;
    
    protected override void HandleImpl(IEnemy target)
    {
        WeaponInstance characterWeapon = CharacterResponsibleFor.Character.Stats.WeaponItemSlot;

        var rangedWeaponCouldHit = isRangedWeapon(characterWeapon) && isInSight(target);

        fightPosition(target.Position, rangedWeaponCouldHit);
    }

    public void fightPosition(Vector3 targetPos, bool rangedWeaponCouldHit)
    {
        WeaponInstance characterWeapon = CharacterResponsibleFor.Character.Stats.WeaponItemSlot;

        bool wasMelee = !isRangedWeapon(characterWeapon);

        // A secondary handler never moves the character here; it only attacks, with its ranged
        // damage halved in fightAgainst.
        if (!IsSecondary) 
        {
            if (!useRanged(targetPos)) // The character is forced to use melee.
            {
                CharacterResponsibleFor.IsRunning = true;
                // useRanged is false both for melee weapons and for ranged weapons out of range.
                // Either way the character runs to the target offset by RandomPointOnUnitCircle at
                // 95% of weapon range.
                CharacterResponsibleFor.MoveTowards(targetPos + RandomExtension.RandomPointOnUnitCircle(characterWeapon.Range * 0.95f));
            }

            else if (outOfMeleeRange(targetPos) & rangedWeaponCouldHit) // The character would hit with the ranged weapon and isn't too close.
            {
                CharacterResponsibleFor.Stay();
            }

            else if (rangedWeaponCouldHit) //The character would hit with the ranged weapon, but also is too close.
            {
                moveAwayFromTarget(targetPos, characterWeapon.Range * 0.95f);
            }
        }

        if (characterWeapon == null) return;

        // The character attacks only within weapon range. A ranged weapon also needs line of
        // sight, while a melee weapon skips the sight test.
        bool rangedWeaponInFightRange = distanceToTarget(targetPos) <= characterWeapon.Range;

        if (rangedWeaponInFightRange && (wasMelee || rangedWeaponCouldHit))
        {
            fightAgainst(targetPos);
        }
    }

    private void moveAwayFromTarget(Vector3 target, float range)
    {
        Vector3 diff = target - CharacterResponsibleFor.Position;
        // The offset is the raw vector to the target times range, not a unit direction. A target
        // 1.5 away with range 5 puts the destination 7.5 units behind the character.
        CharacterResponsibleFor.MoveTowards(CharacterResponsibleFor.transform.position - diff * range);
    }

    public Vector2 LastFoughtPosition { get; private set; }
    public float LastFightTime { get; private set; }

    public Transform MuzzleTransform
    {
        get { return muzzleTransform; }
    }

    public void fightAgainst(Vector2 pos, bool checkDistance = true)
    {
        // Records the time and position even when there is no weapon and no attack follows.
        LastFoughtPosition = pos;
        LastFightTime = Time.time;

        WeaponInstance characterWeapon = CharacterResponsibleFor.Character.Stats.WeaponItemSlot;
        if (characterWeapon == null) return;

        if (!useRanged(pos, checkDistance))
        {
            characterWeapon.ExecuteMeleeAttack(CharacterResponsibleFor.Character, pos,
                1 + CharacterResponsibleFor.BuffAccounting.ReadBuffSum((int) BuffType.MeleeAttackBoni));
        }
        else
        {
            float damageFactor = 1 + CharacterResponsibleFor.BuffAccounting.ReadBuffSum((int) BuffType.RangedAttackBoni);
            // A secondary attack passes 0.5 as the default damage factor next to the buff-based
            // factor.
            float defaultDamageFactor = IsSecondary ? 0.5f : 1;
            characterWeapon.ExecuteRangedAttack(CharacterResponsibleFor.Character, pos, damageFactor, defaultDamageFactor);
        }
    }

    private bool useRanged(Vector2 pos, bool checkDistance = true)
    {
        WeaponInstance characterWeapon = CharacterResponsibleFor.Character.Stats.WeaponItemSlot;
        if (characterWeapon == null) return false;

        bool weaponCanShoot = isRangedWeapon(characterWeapon);

        // Without the distance check, any ranged weapon shoots regardless of range.
        if (!checkDistance) return weaponCanShoot;

        float enemyDistance = distanceToTarget(pos);
        float rangedWeaponRange = characterWeapon.Range;
        bool enemyCloseEnoughToUseRangedWeapon = enemyDistance <= rangedWeaponRange;

        weaponCanShoot = weaponCanShoot && enemyCloseEnoughToUseRangedWeapon;

        return weaponCanShoot;
    }

    private bool isInSight(ICharacterTarget target)
    {
        WeaponInstance characterWeapon = CharacterResponsibleFor.Character.Stats.WeaponItemSlot;
        if (characterWeapon == null) return false;

        WeaponInformation information = characterWeapon.WeaponType.WeaponInformation;
        float bulletRadius = 0.01f;
        GameObject bulletPrefab = information.BulletPrefab;
        if (bulletPrefab != null)
        {
            if (lastBulletPrefab != bulletPrefab)
            {
                CircleCollider2D bulletCollider = bulletPrefab.GetComponent<CircleCollider2D>();
                if (bulletCollider != null)
                {
                    // The radius is scaled by the collider's x scale. Prefabs without a
                    // CircleCollider2D use 0.01.
                    bulletRadius = bulletCollider.radius * bulletCollider.transform.localScale.x;
                }

                cachedBulletRadius = bulletRadius;
            }
            else bulletRadius = cachedBulletRadius;
        }

        return targetInSight(target, characterWeapon, bulletRadius, information.JustHitTargetedEnemy);
    }

    private bool outOfMeleeRange(Vector2 pos)
    {
        if (CharacterResponsibleFor.Character.Stats.WeaponItemSlot == null) return false;
        float enemyDistance = distanceToTarget(pos);
        const float minEnemyDistance = 2f; //measured in tiles, we don't want to find distance to edge of fighter/enemy//

        return enemyDistance > minEnemyDistance;
    }


    public bool isRangedWeapon(IWeaponStats weapon)
    {
        return weapon != null && weapon.BulletSpeed > 0;
    }

    private bool targetInSight(ICharacterTarget target, WeaponInstance weapon, float bulletRadius,
        bool requiresSpecificTarget)
    {
        float shootRange = weapon.Range;

        var layerMask = sightCheckLayerMask.value;

        // Weapons with sight-check negation remove those layers from the mask, so obstacles on
        // them do not block the shot.
        if (weapon.WeaponType.WeaponInformation.UseSightCheckNegation)
            layerMask &= ~(int) weapon.WeaponType.WeaponInformation.SightCheckNegationMask;
        
        // Requests up to 10 colliders when the specific targeted enemy must be hit, and only the
        // first collider otherwise.
        var colliders = SightCheck.FirstCollidersInSight(requiresSpecificTarget ? 10 : 1,
                target.Position, muzzleTransform.position, shootRange, bulletRadius,
                myColliders,
                layerMask);

        if (colliders.Count == 0) return false;



        foreach (var collider2D in colliders)
        {
            // Any non-enemy collider found before a match blocks sight. Without the
            // specific-target requirement, the first collider only has to be some enemy.
            if (!collider2D.TryGetComponent(out IEnemy enemy)) return false;

            if (!requiresSpecificTarget) return true;

            if (enemy == target) return true;
        }

        return false;
    }
}
