/*
 * Turns a character's weapon into a trigger collider that damages IDamagable objects it touches.
 * It follows the character's WeaponChanged event, rebuilding the collider for weapons with zero
 * bullet speed and leaving others without one. In swing mode, SetActive arms it with a Damage and
 * SetInActive disarms it, and each target is hit once per swing. In always-on mode it damages
 * overlapping targets on a timer and ignores SetInActive.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponCollisionDamager : MonoBehaviour
{
    private          bool                isActive;
    public readonly HashSet<IDamagable> hitEnemies = new HashSet<IDamagable>();

    private Damage                 currentDamage;
    private PolygonCollider2D      myCollider;
    private CharacterBehaviour     myCharacter;
    private WeaponInstance         myCurrentWeapon;
    private bool                   alwaysOn;
    private float                  lastAttack;
    private void Start()
    {
        myCharacter = GetComponentInParent<CharacterBehaviour>();
        myCharacter.Character.Stats.WeaponChanged += updateCollider;
        updateCollider(myCharacter.Character.Stats.WeaponItemSlot);
    }

    /// <summary>
    /// These checks guard against the character or its stats being missing when this object is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (myCharacter != null)
        {
            if (myCharacter.Character?.Stats != null)
            {
                myCharacter.Character.Stats.WeaponChanged -= updateCollider;
            }
        }
    }

    private void updateCollider(WeaponInstance weapon)
    {
        // A null weapon leaves the previous collider and mode in place.
        if (weapon == null) return;
        myCurrentWeapon = weapon;
        Destroy(myCollider);
        // A nonzero bullet speed means no new collider is built and the damager stays off.
        if (weapon.WeaponType.WeaponInformation.BaseStats.BulletSpeed != 0)
        {
            alwaysOn = false;
            SetInActive();
            return;
        }

        SpriteRenderer sprite;
        if (!TryGetComponent(out sprite))
        {
            return;
        }
        // With a world representation prefab, the icon is applied fully transparent, so it only
        // gives its shape to the PolygonCollider2D added below.
        if (weapon.WeaponType.WeaponInformation.WeaponWorldRepresentationPrefab!=null)
        {
            sprite.sprite = myCharacter.Character.Stats.WeaponItemSlot.WeaponType.WeaponInformation.Icon;
            sprite.color = new Color(1f,1f,1f, 0);
        }
        else
        {
            sprite.color = new Color(1f, 1f, 1f, 1f);
        }   
        
        myCollider      = gameObject.AddComponent<PolygonCollider2D>();
        myCollider.isTrigger = true;
        alwaysOn        = weapon.WeaponType.WeaponInformation.DealsAllwaysDamage;
        isActive        = alwaysOn;
        SetInActive();
        foreach (var point in myCollider.points)
        {
            point.Set(point.x*1.5f,point.y*1.5f);
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isActive || alwaysOn)
        {
            return;
        }

        var enemy = collision.GetComponentInChildren<IDamagable>();
        if (enemy == null || alwaysOn || hitEnemies.Contains(enemy)) return;
        hitEnemies.Add(enemy);
        enemy.DealDamage(currentDamage);
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (!isActive || !alwaysOn)
        {
            return;
        }
        
        // Example: 2 attacks per second gives a 0.5 s interval. lastAttack is one field for all
        // overlapping colliders, so within an interval only the first target whose stay callback
        // arrives is damaged.
        if (Time.time >= lastAttack + 1f/myCurrentWeapon.AttacksPerSeconds)
        {
            var enemy = collision.GetComponentInChildren<IDamagable>();
            if (enemy == null) return;
            
            enemy.DealDamage(currentDamage);
            lastAttack = Time.time;
        }
        
    }

    public void SetActive(Damage dmg)
    {
        // Clearing on each call lets every target be hit once per SetActive.
        hitEnemies.Clear();
        currentDamage = dmg;
        isActive      = true;
    }

    public void SetInActive()
    {
        if (!alwaysOn)
        {
            isActive = false;
        }
    }
}
