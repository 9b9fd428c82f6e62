/*
 * On each reload, plays a short ice burst at the character and hits every enemy in range. Each
 * enemy gets a Speed buff of value 0 from this mod, its own ice effect and direct damage. After
 * two seconds, the buff and the effect are removed. Apply stores the character and subscribes to
 * the reload event; Detach unsubscribes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FreezeOnReload : IWeaponMod
{
    private readonly float radius;
    private readonly float damage;
    private CharacterBehaviour character;
    private GameObject freezePrefab;
    private LayerMask mask;
    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    private static float duration = 2f;

    public FreezeOnReload(float dam, float rad, GameObject prefab, LayerMask mask)
    {
        radius = rad;
        damage = dam;
        freezePrefab = prefab;
        this.mask = mask;
    }

    public void Apply(WeaponInstance weapon)
    {
        character = weapon.Character;
        weapon.IsReloading += onReload;
    }

    private void onReload()
    {
        contactFilter2D.SetLayerMask(mask);
        GameObject characterIce = Object.Instantiate(freezePrefab, character.transform.position, Quaternion.identity);
        // Scales the burst up to 2 and back over two 0.25-second yoyo loops, then destroys it.
        characterIce.transform.DOScale(2f, 0.25f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            Object.Destroy(characterIce);
        });
        // Results go into a static list shared by all instances, and the returned count bounds the
        // loop.
        var numberOfColliders = Physics2D.OverlapCircle(character.Position, radius, contactFilter2D, allocedCollider2D);

        for (var i = 0; i < numberOfColliders; ++i)
        {
            if (!allocedCollider2D[i].TryGetComponent(out StupidEnemy enemy)) continue;
            if (!enemy.TryGetComponent(out EntityBuffs enemybuff)) continue;

            enemybuff.BuffAccounting.AddBuff(this, (int) BuffType.Speed, 0);

            var iceEffect = Object.Instantiate(freezePrefab, enemy.transform);
            // Unparenting right after spawning leaves the effect where the enemy stood instead of
            // following it.
            iceEffect.transform.parent = null;
            var audio = iceEffect.GetComponent<AudioSource>();
            // Random.value lies between 0 and 1, so about four in five effects lose their audio
            // source, leaving roughly one in five audible.
            if (audio != null && (Random.value < 0.8)) GameObject.Destroy(audio);

            enemy.DealDamage(new Damage {damage = damage, dealer = character});

            // Captures the enemy and its effect per iteration, so each hit enemy gets its own
            // delayed cleanup.
            DOVirtual.DelayedCall(duration, () =>
            {
                enemybuff.BuffAccounting.RemoveBuff(this, (int) BuffType.Speed);
                Object.Destroy(iceEffect);
            });
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        weapon.IsReloading -= onReload;
    }

    private static readonly List<Collider2D> allocedCollider2D = new List<Collider2D>(100);
}
