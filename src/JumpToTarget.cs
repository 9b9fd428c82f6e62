/*
 * Runs an enemy's jump attack cycle. Between jumps, Update advances a timer, and after a random
 * count of standard jumps it picks either one charge jump or a volley of hops in place. The
 * trigger methods set currentAttack and an animator trigger, while the public StartJump and
 * OnFinishLand are not called within this class. Tweens started by StartJump call onJumpFinished
 * on landing, which hides the indicators, deals area damage, spawns an impact effect and plays a
 * sound. The jumping flag blocks new attacks until OnFinishLand clears it after a short delay.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pathfinding;
using UnityEngine;
using Random = UnityEngine.Random;

public class JumpToTarget : MonoBehaviour
{
    private static readonly int Land = Animator.StringToHash(nameof(Land));
    private static readonly int LandingSpeed = Animator.StringToHash(nameof(LandingSpeed));
    
    /// <summary>
    /// Shared by every instance; each OverlapCircle call in dealDamageInJumpRadius refills it
    /// before it is read.
    /// </summary>
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    [SerializeField] private float jumpInterval;
    [SerializeField] private int minBasicAttacks;
    [SerializeField] private int maxBasicAttacks;

    [Serializable]
    public class JumpAttackData
    {
        public int jumpDamage;
        public float jumpDamageRadius;
        public float minimumRange;
        public bool knockback;
    }
    
    [Header("Attack Settings")]
    [SerializeField] private JumpAttackData standardAttack;
    [SerializeField] private JumpAttackData chargeAttack;
    [SerializeField] private JumpAttackData volleyAttack;

    [Header("Standard Jump")]
    [SerializeField] private float jumpGroundTravelSpeed = 20f;
    
    [Header("Charge Jump")]
    [SerializeField] private float chargeJumpFlightDuration = 1f;
    [SerializeField] private float chargeJumpHeight = 10f;
    
    [Header("Volley")]
    [SerializeField] private int volleyAmount;
    [SerializeField] private float volleyJumpHeight = 5f;
    [SerializeField] private float volleyJumpTime = 1f;
    
    [Header("References")]
    [SerializeField] private SpriteRenderer smallIndicator;
    [SerializeField] private SpriteRenderer largeIndicator;

    [SerializeField] private GameObject jumpImpact;
    [SerializeField] private VariableSound impactSound;
    [SerializeField] private LayerMask jumpDamageTargets;
    
    [SerializeField] private Transform jumpTransform;
    [SerializeField] private Transform feetPivot;
    
    private Animator animator;
    private StupidEnemy enemy;
    private Collider2D myCollider;
    private AIPathDD pathfinder;

    /// <summary>
    /// The interval is halved at or below half max health, so an interval of 4 with max health 100
    /// becomes 2 once health reaches 50.
    /// </summary>
    private float JumpInterval
    {
        get
        {
            if (enemy.CurrentHealth <= (enemy.TypeStats.MaxHealth / 2))
                return jumpInterval / 2f;

            return jumpInterval;
        }
    }

    private float timer = 0f;
    private bool jumping;

    private JumpAttackData currentAttack;

    private int volleyAttacksRemaining;

    private int basicAttacksNeeded;
    private int basicAttacksMade;

    /// <summary>
    /// Starts with no filter; Start then sets the layer mask so OverlapCircle only returns
    /// colliders on jumpDamageTargets layers.
    /// </summary>
    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    void Start()
    {
        enemy = GetComponent<StupidEnemy>();
        pathfinder = GetComponent<AIPathDD>();
        animator = GetComponent<Animator>();
        myCollider = GetComponent<Collider2D>();
        // Replaces the prefab references with instances parented under feetPivot, and all later
        // indicator code moves these instances, so Start has to run before any indicator is shown.
        largeIndicator = Instantiate(largeIndicator, feetPivot);
        smallIndicator = Instantiate(smallIndicator, feetPivot);
        contactFilter2D.SetLayerMask(jumpDamageTargets);
    }

    private void Update()
    {
        if (jumping)
            return;

        CheckForAttacks();
    }

    void CheckForAttacks()
    {
        // The remaining volley hops skip the timer and start as soon as the previous landing
        // clears jumping.
        if (volleyAttacksRemaining > 0)
        {
            volleyAttacksRemaining--;
            TriggerVolleyAttack();
            jumping = true;
            return;
        }
        
        timer += Time.deltaTime;

        // Both counters start at 0, so this is true on the first check: the timer test is skipped
        // and the first attack is a special one, chosen immediately.
        var chooseStandardOver = basicAttacksMade >= basicAttacksNeeded;

        if (timer < JumpInterval && !chooseStandardOver)
            return;

        if (chooseStandardOver == false)
        {
            TriggerStandardAttack();
            basicAttacksMade++;
        }
        else
        {
            basicAttacksMade = 0;
            // The integer Range excludes its upper bound, hence the +1; minBasicAttacks 2 and
            // maxBasicAttacks 4 give 2, 3 or 4 standard jumps.
            basicAttacksNeeded = Random.Range(minBasicAttacks, maxBasicAttacks + 1);

            
            var target = enemy.currentTarget;
            // A volley is only possible when the target is within 1.5 times the volley damage
            // radius. The Equals(null) test also catches a destroyed Unity object that a plain
            // null test misses.
            var targetInVolleyRange = target != null && !target.Equals(null) && Vector2.Distance(transform.position, target.Position) <= volleyAttack.jumpDamageRadius * 1.5f;
            // The charge jump is chosen half the time, or whenever the target is out of volley
            // range. For example, Random.value 0.7 with the target in range leads to a volley.
            if (Random.value <= 0.5f || !targetInVolleyRange)
            {
                TriggerChargeAttack();
            }
            else
            {
                // Minus one because the call below triggers the first hop; volleyAmount 3 gives
                // this hop plus two more started from CheckForAttacks.
                volleyAttacksRemaining = volleyAmount-1;
                TriggerVolleyAttack();
                
                SpawnDangerIndicator(smallIndicator);
                // The buff added here stays for the whole volley and is removed in
                // CheckIfIndicatorsShouldHide after the last hop.
                enemy.GetComponent<EntityBuffs>().BuffAccounting.AddBuff(this, 1, 2f);
            }
        }
        
        jumping = true;
        timer = 0f;
    }

    void TriggerStandardAttack()
    {
        currentAttack = standardAttack;
        animator.SetTrigger("Jump");
        pathfinder.enabled = false;
    }

    void TriggerChargeAttack()
    {
        currentAttack = chargeAttack;
        animator.SetTrigger("ChargeJump");
        pathfinder.enabled = false;
    }

    /// <summary>
    /// Unlike the other attacks, this leaves the pathfinder enabled, since a volley hop does not
    /// move the root.
    /// </summary>
    void TriggerVolleyAttack()
    {
        currentAttack = volleyAttack;
        animator.SetTrigger("QuickJump");
    }

    public void StartJump()
    {
        // Attack kinds are told apart by reference identity against the three serialized
        // JumpAttackData objects.
        if (currentAttack != volleyAttack)
        {
            var target = enemy.currentTarget;
            var myPosition = transform.position;

            // A target closer than minimumRange counts as not found.
            var targetFound = target != null && !target.Equals(null) && Vector2.Distance(myPosition, target.Position) >= currentAttack.minimumRange;

            // Without a valid target, the jump goes toward a random point within 25 units of the
            // world origin, not of this enemy. The counter is then set one short of the
            // requirement, so the special-attack choice follows after one more standard jump.
            var targetPos = targetFound ? target.Position : (Vector3) Random.insideUnitCircle * 25f;
            if (!targetFound)
                basicAttacksMade = basicAttacksNeeded-1;
                
            targetPos = PathfindingHelper.ClosestPosition(targetPos);

            

            if (currentAttack == chargeAttack)
            {
                SpawnDangerIndicator(largeIndicator, targetPos);
            }
            else
            {
                SpawnDangerIndicator(smallIndicator, targetPos);
            }
            
            var distance = Vector2.Distance(myPosition, targetPos);
            // A standard jump's duration and height both equal distance over speed, so 10 units at
            // speed 20 take 0.5 s with a height of 0.5. A charge jump uses its fixed flight
            // duration and height.
            var jumpDuration = currentAttack != chargeAttack ? distance / jumpGroundTravelSpeed : chargeJumpFlightDuration;
            var height = currentAttack != chargeAttack ? distance / jumpGroundTravelSpeed : chargeJumpHeight;
            // The root moves linearly toward the landing point, while jumpTransform's yo-yo tween
            // supplies the arc, rising for half the duration and falling for the other half.
            DOVirtual.Float(0f, 1f, jumpDuration, f =>
            {
                transform.position = Vector3.Lerp(myPosition, targetPos, f);
            }).OnComplete(onJumpFinished);

            jumpTransform.DOLocalMoveY(jumpTransform.localPosition.y + height, jumpDuration/2f).SetLoops(2, LoopType.Yoyo);
            // The collider and the enemy component stay off during flight; OnFinishLand turns them
            // back on.
            myCollider.enabled = false;
            enemy.enabled = false;
            animator.SetFloat(LandingSpeed, 0f);
        }
        else
        {
            // A volley hop only moves jumpTransform up and down, so its damage lands around the
            // current position.
            jumpTransform.DOLocalMoveY(jumpTransform.localPosition.y + volleyJumpHeight, volleyJumpTime / 2f)
                .SetLoops(2, LoopType.Yoyo).OnComplete(onJumpFinished);
            animator.SetFloat(LandingSpeed, 1f);
        }
    }

    private void SpawnDangerIndicator(SpriteRenderer indicator, Vector3 pos)
    {
        SpawnDangerIndicator(indicator);
        
        Transform indicatorTransform = indicator.transform;
        // The indicator is detached from feetPivot so it stays on the landing point while the
        // enemy flies.
        indicatorTransform.SetParent(null);
        indicatorTransform.position = pos;
    }

    private void SpawnDangerIndicator(SpriteRenderer indicator)
    {
        indicator.gameObject.SetActive(true);
        Transform indicatorTransform = indicator.transform;
        indicatorTransform.SetParent(feetPivot);
        indicatorTransform.localPosition = Vector3.zero;

        // The indicator fades from zero up to the alpha the sprite already had, so its stored
        // alpha is the target.
        var targetAlpha = indicator.color.a;
        var originalColor = indicator.color;
        originalColor.a = 0f;
        indicator.color = originalColor;
        indicator.DOFade(targetAlpha, 0.25f).SetUpdate(false);
    }

    private void HideDangerIndicator(SpriteRenderer indicator)
    {
        indicator.gameObject.SetActive(false);
        Transform indicatorTransform = indicator.transform;
        indicatorTransform.SetParent(feetPivot);
        indicatorTransform.localPosition = Vector3.zero;
    }

    void CheckIfIndicatorsShouldHide()
    {
        // During a volley the small indicator and the buff remain until the hop that lands with
        // volleyAttacksRemaining at 0.
        if (currentAttack == volleyAttack && volleyAttacksRemaining <= 0)
        {
            HideDangerIndicator(smallIndicator);
            enemy.GetComponent<EntityBuffs>().BuffAccounting.RemoveBuff(this, 1);
            return;
        }

        if (currentAttack == chargeAttack)
        {
            HideDangerIndicator(largeIndicator);
            return;
        }

        if (currentAttack == standardAttack)
        {
            HideDangerIndicator(smallIndicator);
        }
    }

    void onJumpFinished()
    {
        CheckIfIndicatorsShouldHide();
        dealDamageInJumpRadius();
        spawnImpactParticle();
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(impactSound);
        // The Equals(null) check covers an animator destroyed before the landing tween completes.
        if (animator == null || animator.Equals(null))
            return;
        animator.SetTrigger(Land);
    }

    public void OnFinishLand()
    {
        pathfinder.enabled = true;
        enemy.enabled = true;
        // The collider and the attack gate come back 0.1 s after the pathfinder and enemy, so the
        // next attack waits at least that long.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            myCollider.enabled = true;
            jumping = false;
        });
    }

    void spawnImpactParticle()
    {
        var pos = transform.position;
        // The impact effect appears 2 units below the root and is destroyed after 2 seconds.
        Destroy(Instantiate(jumpImpact, new Vector3(pos.x, pos.y - 2f, pos.z), Quaternion.identity), 2f);
    }

    void dealDamageInJumpRadius()
    {
        var pos = transform.position;
        
        // OverlapCircle returns the number of colliders written into overlapCache.
        var size = Physics2D.OverlapCircle(pos, currentAttack.jumpDamageRadius, contactFilter2D, overlapCache);
        
        for (int i = 0; i < size; i++)
        {
            if (overlapCache[i].TryGetComponent(out IUnit unit))
            {
                // Only IUnit implementations that are MonoBehaviours are damaged, since knockback
                // moves their transform.
                if (unit is MonoBehaviour target)
                {
                    unit.DealDamage(new Damage()
                    {
                        damage = currentAttack.jumpDamage,
                        isCrit = false,
                        dealer = enemy
                    });
                    
                    if (currentAttack.knockback)
                    {
                        Vector3 targetPos = target.transform.position;
                        var knockBackVector = targetPos - pos;
                        // The target is pushed 3 units directly away from the impact point, then
                        // snapped to walkable ground. A target exactly at the impact point gets a
                        // zero vector and stays put.
                        var potentialPos = targetPos + knockBackVector.normalized * 3f;
                        potentialPos = PathfindingHelper.ClosestPosition(potentialPos);

                        target.transform.DOMove(potentialPos, 0.66f);
                    }
                }
            }
        }
    }
}
