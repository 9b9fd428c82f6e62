/*
 * Each time the enemy on this object takes damage, rolls against chanceToGive to grant onHitAmount
 * of resources. A grant also shows parts feedback and reports a parts source to analytics,
 * followed by a dropTimeout cooldown; a chance of 1 passes every roll.
 */
using System;
using UnityEngine;

public class GivePartsOnHit : MonoBehaviour
{
    [SerializeField]
    private float chanceToGive = 1f;
    [SerializeField]
    private float dropTimeout;
    [SerializeField]
    private GameBalance.GameEconomyAmount onHitAmount;

    private IEnemy enemy;
    private float lastDropped;
    private IGameBalanceAdder balanceAdder;

    private void OnEnable()
    {
        balanceAdder = GameBalance.Instance;
        enemy = GetComponent<IEnemy>();
        // Subscribed here and removed in OnDisable, so a disabled enemy grants nothing.
        enemy.ReceivedDamage += onDamageTaken;
    }

    private void OnDisable()
    {
        enemy.ReceivedDamage -= onDamageTaken;
    }

    private void onDamageTaken(IDamagable damagable, Damage damage)
    {
        // lastDropped moves only on a successful grant, so a failed roll does not restart the
        // cooldown; it starts at 0, so no grant happens until game time exceeds dropTimeout.
        if (Time.time - lastDropped <= dropTimeout)
        {
            return;
        }

        float random = UnityEngine.Random.Range(0f, 1f);

        if (random <= chanceToGive)
        {
            lastDropped = Time.time;
            balanceAdder.AddAmount(onHitAmount);
            PartsWorldSpaceFeedback.Instance.ShowPointsEmission(transform.position, onHitAmount.Parts);
            GameAnalyticsHelper.Resource(GAResourceFlowType.Source, "parts", onHitAmount.Parts, "maploot", "partsitem");
        }
    }
}
