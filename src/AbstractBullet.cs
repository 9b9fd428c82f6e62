/*
 * Base for pooled projectiles that move by setting a Rigidbody2D velocity on each step, drag a
 * pooled trail behind them, measure how far they have flown and hand themselves back to the shared
 * pool. A subclass sets direction, travelSpeed, damage and maxDistanceToTravel and sets isShot. It
 * then calls moveBullet from FixedUpdate and checkDistanceTraveled from Update. Colliders ignored
 * during one flight are recorded and restored in OnEnable, and the trail is fetched lazily on the
 * first move after each enable. DamageFallOff and the destroy distance share one range, so damage
 * fades to zero where the bullet is removed.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public abstract class AbstractBullet : MonoBehaviour {
    [SerializeField]
    private float                      trailRemovageDelay = 0.1f;
    protected       Damage                     damage;
    protected       Vector3                    direction;
    private         bool                       initializedTrail;
    protected       bool                       isShot;
    private         float                      _maxDistanceToTravel;
    /// <summary>
    /// Colliders passed to ignoreCollision during the current flight, kept so that OnEnable can
    /// turn their collisions back on when the pooled bullet is reused.
    /// </summary>
    private readonly List<Collider2D>          ignoredColliders = new List<Collider2D>();
    protected       float                      distanceTraveled;
    protected       Rigidbody2D                myRigid;
    /// <summary>
    /// Static, so one result buffer is shared by every bullet's raycast instead of a list being
    /// allocated on each cast.
    /// </summary>
    private static readonly List<RaycastHit2D> tmpRaycastList = new List<RaycastHit2D>();
    protected       Transform                  myTrailTransform;
    /// <summary>
    /// Set in OnEnable and consumed by the next moveBullet, so the trail is requested from the pool
    /// only once the bullet is actually flying.
    /// </summary>
    protected       bool                       trailNeedsRefreshing;
    protected       Transform                  myTransform;
    protected       IDamagable                 specificTarget;
    [SerializeField]
    private         Transform                  trailPrefab;

    /// <summary>
    /// Assigning a range also resets distanceTraveled to zero, so a reused pooled bullet starts
    /// counting from the new shot.
    /// </summary>
    protected float maxDistanceToTravel {
        get => _maxDistanceToTravel;
        set {
            _maxDistanceToTravel = value;
            distanceTraveled = 0;
        }
    }

    protected float    travelSpeed;
    protected Collider2D myCol;

    public BuffAccounting WeaponBuffAccounting {
        get;
        set;
    }

    /// <summary>
    /// Caches the components the movement code reads every frame, then runs the subclass hook once
    /// they are available.
    /// </summary>
    protected void Awake() {
        myRigid = GetComponent<Rigidbody2D>();
        myTransform = transform;
        myCol = GetComponent<Collider2D>();
        doAwake();
    }

    private void OnEnable() {
        if (myCol != null) {
            //enable any colliders this bullet had ignored
            foreach (var c in ignoredColliders) {
                // The second check catches colliders whose Unity object has been destroyed, which
                // compare equal to null through Unity's equality while the C# reference is still
                // set.
                if (c != null && !c.Equals(null)) {
                    Physics2D.IgnoreCollision(myCol, c, false);
                }
            }

            ignoredColliders.Clear();
        }

        if (trailPrefab == null) {
            return;
        }

        // Only flags the trail here; clearTrail runs on the first moveBullet after the shot.
        trailNeedsRefreshing = true;
    }

    /// <summary>
    /// Records the collider so the ignore is undone on the next OnEnable; without that, a pooled
    /// bullet would keep passing through it.
    /// </summary>
    protected void ignoreCollision(Collider2D other) {
        Physics2D.IgnoreCollision(myCol, other);
        ignoredColliders.Add(other);
    }

    /// <summary>
    /// Fetches a fresh trail instance, puts it on the bullet and wipes its stored points, so it
    /// does not draw a streak from wherever it was last used.
    /// </summary>
    protected void clearTrail() {
        myTrailTransform = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(trailPrefab);
        // Checked before the position is assigned, since the pool may return no instance.
        if (myTrailTransform != null) {
            myTrailTransform.position = myTransform.position;
            if (myTrailTransform.TryGetComponent<TrailRenderer>(out var trail)) {
                trail.Clear();
            }
            
            if (myTrailTransform.TryGetComponent<TrailRenderer>(out var trail1)) {
                trail1.Clear();
            }
        }
    }

    protected virtual void doAwake() { }

    public void SetWeaponBuffs(BuffAccounting buffs) {
        WeaponBuffAccounting = buffs;
    }

    public void SetSpecificTarget(IDamagable specificTarget) {
        this.specificTarget = specificTarget;
    }

    /// <summary>
    /// Before the shot nothing moves. Velocity is reassigned on every call, so any change to
    /// direction or travelSpeed takes effect on the next physics step.
    /// </summary>
    protected void moveBullet() {
        if (!isShot) {
            return;
        }

        if (trailNeedsRefreshing) {
            clearTrail();
            trailNeedsRefreshing = false;
        }

        myRigid.velocity = direction * travelSpeed;

        if (myTrailTransform == null) {
            return;
        }

        // The trail is moved by hand rather than parented, so it can stay behind and fade after
        // the bullet is returned.
        myTrailTransform.position = myTransform.position;
    }

    /// <summary>
    /// Returns the trail on a delay and the bullet at once, then clears isShot so collision and
    /// movement code ignore it until the next shot.
    /// </summary>
    protected virtual void destroy() {
        destroyTrail();
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(myTransform);
        isShot = false;
    }

    protected void destroyTrail() {
        if (myTrailTransform != null) {
            // Copied to a local so the delayed callback returns this trail even if
            // myTrailTransform is replaced by a new shot before the delay ends.
            var cachedBullet = myTrailTransform;
                
            // The false argument makes the delay follow Time.timeScale, so the trail lingers
            // longer under slow motion.
            DOVirtual.DelayedCall(trailRemovageDelay, () => {
                GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(cachedBullet);
            }, false);
        }
    }
    
    protected void checkDistanceTraveled() {
        // Distance is integrated from the current speed each frame. With maxDistanceToTravel 10,
        // the bullet is destroyed once 12.5 units have been covered.
        distanceTraveled += myRigid.velocity.magnitude * Time.deltaTime;

        //check if exceeding max distance -> destroy
        if (distanceTraveled >= maxDistanceToTravel * 1.25f) {
            destroy();
        }
    }

    /// <summary>
    /// Looks one physics step ahead for fast bullets that could pass through a collider between
    /// steps, and hands each hit collider to hitAction.
    /// </summary>
    protected void raycastPrecastCheck(System.Action<Collider2D> hitAction, LayerMask mask) {
        var delta = myRigid.velocity;
        float currentVelocity = delta.magnitude;

        // Only speeds above one unit per physics step are cast. With a fixedDeltaTime of 0.02,
        // bullets faster than 50 units per second are checked.
        if (currentVelocity > 1f / Time.fixedDeltaTime) {
            var filter = new ContactFilter2D();
            filter.SetLayerMask(mask);
            filter.useTriggers = false;

            // The cast length equals the distance covered in a single physics step.
            int hits = Physics2D.Raycast(myTransform.position, delta, filter, tmpRaycastList, currentVelocity * Time.fixedDeltaTime);
            
            for (var index = 0; index < hits; index++) {
                hitAction?.Invoke(tmpRaycastList[index].collider);
            }
        }
    }

    /// <summary>
    /// Zero up to maxDistanceToTravel, then rising linearly to 1 over the next 25 percent. With a
    /// range of 10 and 11.25 travelled it is 1.25 / 2.5 = 0.5, and at 12.5 it reaches 1, where
    /// checkDistanceTraveled destroys the bullet.
    /// </summary>
    protected float DamageFallOff {
        get {
            if (distanceTraveled >= maxDistanceToTravel) {
                return (distanceTraveled - maxDistanceToTravel) / (maxDistanceToTravel * 0.25f);
            }

            return 0;
        }
    }
}
