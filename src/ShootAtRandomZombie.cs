/*
 * While enabled, fires a bullet every Delay seconds during a running wave. The bullet spawns at
 * this object and flies toward the nearest enemy within searchRadius of the owner. OnEnable sets
 * up the filter, the owner and its collider, and then starts the shooting coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class ShootAtRandomZombie : MonoBehaviour
{
    private RAGameManager gameManager;

    [SerializeField]
    private Bullet bullet;

    [SerializeField]
    private float bulletDamage;

    private CharacterBehaviour myCharacter;
    private Collider2D[] ignoreColliders;
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    [SerializeField]
    private float searchRadius;

    [SerializeField]
    private float speed;

    /// <summary>
    /// The wait drops by one second per level: level 0 waits 21 seconds, level 5 waits 16, and
    /// level 21 or above gives zero or less.
    /// </summary>
    private float Delay => 21 - myCharacter.Character.Stats.Level;

    [SerializeField]
    private LayerMask enemyMask;

    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    private void OnEnable()
    {
        contactFilter2D.SetLayerMask(enemyMask);
        gameManager = RAGameManager.FindInstance();
        myCharacter = GetComponentInParent<CharacterBehaviour>();
        // Passed to each bullet so that it ignores the shooter's own collider.
        ignoreColliders = new[] {myCharacter.GetComponent<Collider2D>()};
        StartCoroutine(shootAtZombie());
    }

    private IEnumerator shootAtZombie()
    {
        while (true)
        {
            // Delay is read again on each loop, so a level change takes effect at the next wait.
            yield return new WaitForSeconds(Delay);
            if (gameManager.WaveInfo.IsWaveRunning)
            {
                var myPosition = myCharacter.Position;
                var amount = Physics2D.OverlapCircle(myPosition, searchRadius, contactFilter2D, overlapCache);
                var nearest = RaycastHelper.FindNearest<StupidEnemy>(myPosition, overlapCache, amount);
                if (nearest == null)
                {
                    // With no enemy in range, the loop waits a full Delay before searching again.
                    continue;
                }

                var spawnedBullet = Instantiate(bullet, transform.position, Quaternion.identity);
                // The direction is measured from the owner's position, while the bullet spawns at
                // this object's transform; searchRadius is also passed as the last ShootBullet
                // argument.
                var difference = nearest.Position - myPosition;
                var damage = new Damage() {damage = bulletDamage, damageType = DamageType.Normal, direction = difference, dealer = myCharacter, origin = myPosition};

                spawnedBullet.ShootBullet(ignoreColliders, difference, speed, damage, searchRadius);
            }
        }
    }
}
