/*
 * Boss that sheds limbs as it loses health. Each limb spawns as a separate pooled enemy, and the
 * boss switches to a damaged sprite and stays invincible while that limb is active. Destroying the
 * limb lifts the invincibility. A limb that returns through ReturnToFrankenstein heals the boss,
 * restores its sprite and goes back into the queue with its damage remembered. When the boss dies,
 * every remaining limb spawns at once.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FrankensteinBoss: MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    IDamagable activeLimb;
    [SerializeField]
    List<FrankensteinLimbData> limbDatas = new List<FrankensteinLimbData>();
    StupidEnemy stupidEnemy;

    private void OnEnable()
    {
        stupidEnemy = GetComponent<StupidEnemy>();
        stupidEnemy.ReceivedDamage += OnSelfDamaged;

        RemoveInvincible();
    }

    private void OnDisable()
    {
        if (stupidEnemy != null)
        {
            stupidEnemy.ReceivedDamage -= OnSelfDamaged;
        }

        if (activeLimb != null)
        {
            activeLimb.ReceivedDamage -= OnLimbDamaged;
        }
    }

    void OnSelfDamaged(IDamagable damagable, Damage damage)
    {
        if (limbDatas.Count == 0) return;

        if (stupidEnemy.IsCompletelyDamaged)
        {
            foreach(var l in limbDatas)
            {
                ActivateAndSpawnLimb(l);
            }
            limbDatas.Clear();
            return;
        }

        // Only the first entry is checked; ReturnLimb re-sorts by descending threshold. For
        // example, with thresholds 0.75 and 0.5, at 70% health the 0.75 limb drops first.
        if (stupidEnemy.RemainingLifePercentage < limbDatas[0].ParentHealthThreshhold)
        {
            ActivateAndSpawnLimb(limbDatas[0]);
            limbDatas.Remove(limbDatas[0]);
            ForceInvincible();
        }
    }

    private void ActivateAndSpawnLimb(FrankensteinLimbData limbData)
    {
        var oldSprite = spriteRenderer.sprite;
        spriteRenderer.sprite = limbData.DamagedSprite;

        var limb = SpawnPrefabsInRadius.SpawnSinglePrefabPooled(transform.position, limbData.LimbPrefab, 3);
        var damagable = limb.GetComponent<IDamagable>();
        // A limb that was hurt before it returned is damaged again after 0.1 seconds by its stored
        // fraction of max health, for example 0.4 × 200 = 80. Only TreasureZombie limbs get this.
        if (limbData.CurrentLimbDamage > 0)
        {
            DOVirtual.DelayedCall(0.1f, () =>
            {
                if(damagable.IsCompletelyDamaged)
                {
                    return;
                }

                if(damagable is TreasureZombie zombie)
                {
                    zombie.DealDamage(new Damage
                    {
                        damage = zombie.TypeStats.MaxHealth * limbData.CurrentLimbDamage
                    });

                }
            }, false);
        }

        // When the boss is dead, the limb is spawned without being tracked or linked back to the
        // boss.
        if (stupidEnemy.IsCompletelyDamaged) return;

        activeLimb = damagable;
        damagable.ReceivedDamage += OnLimbDamaged;

        limb.GetComponent<ReturnToFrankenstein>().SetFrankenstein(this, limbData, oldSprite);
    }

    public void ReturnLimb(ReturnToFrankenstein returner, IDamagable limbDamagable, FrankensteinLimbData limbData, Sprite restoreSprite)
    {
        spriteRenderer.sprite = restoreSprite;
        // The heal scales with the limb's remaining life: half life left, a restore fraction of
        // 0.5 and 1000 max health give 0.5 × 0.5 × 1000 = 250.
        var healAmount = limbDamagable.RemainingLifePercentage * limbData.MaxHpPercentToRestore * stupidEnemy.TypeStats.MaxHealth;
        stupidEnemy.Heal(healAmount);

        // Stored so the next spawn of this limb starts with the same damage.
        limbData.CurrentLimbDamage = 1 - limbDamagable.RemainingLifePercentage;

        limbDatas.Add(limbData);
        limbDatas = limbDatas.OrderByDescending(t => t.ParentHealthThreshhold).ToList();

        limbDamagable.ReceivedDamage -= OnLimbDamaged;
        activeLimb = null;

        RemoveInvincible();
    }

    void OnLimbDamaged(IDamagable limb, Damage damage)
    {
        if(limb.IsCompletelyDamaged)
        {
            limb.ReceivedDamage -= OnLimbDamaged;
            activeLimb = null;
            RemoveInvincible();
        }
    }

    void ForceInvincible()
    {
        stupidEnemy.BuffAccounting.AddBuff(this, EnemyBuffHandler.BuffTypes.INVINCIBLE, 1);
    }

    void RemoveInvincible()
    {
        stupidEnemy.BuffAccounting.RemoveBuff(this, EnemyBuffHandler.BuffTypes.INVINCIBLE);
    }

    [Serializable]
    public class FrankensteinLimbData
    {
        public float ParentHealthThreshhold;
        public float MaxHpPercentToRestore;
        public GameObject LimbPrefab;
        public Sprite DamagedSprite;
        public float CurrentLimbDamage { get; set; }
    }
}
