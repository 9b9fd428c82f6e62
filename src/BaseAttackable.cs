/*
 * Defines a player-side target that never dies. Damage from enemies accumulates, and each time the
 * total reaches the threshold, parts are taken from the player's balance.
 */
using System;
using UnityEngine;

public class BaseAttackable : MonoBehaviour, IPlayerUnit
{
    [SerializeField] private int damageNeededForPartLoose;
    [SerializeField] private int damageNeededForScrapLoose;
    
    private float damageSinceLastPartLoose;
    private float damageSinceLastScrapLoose;

    [SerializeField]
    private long partLooseAmount;
    [SerializeField]
    private long scrapLooseAmount;



    public void DealDamage(Damage damage)
    {
        BeforeDamage?.Invoke(this, damage);


        // BeforeDamage has already fired, but damage from non-enemy dealers neither counts nor
        // raises ReceivedDamage.
        if (!(damage.dealer is IEnemy))
            return;


        damageSinceLastPartLoose += damage.damage;
        damageSinceLastScrapLoose += damage.damage;

        int partLooseTimes = (int) damageSinceLastPartLoose;

        // Example: with a threshold of 50 and hits of 20, the total goes 20, 40, 60. At 60 parts
        // are lost and the counter resets.
        if (partLooseTimes >= damageNeededForPartLoose)
        {
            // If the balance is too low, nothing is taken, but the counter still resets below.
            if(GameBalance.Instance.PartsBalance.Amount >= partLooseAmount)
            {
                GameBalance.Instance.PartsBalance.AddAmount(-partLooseAmount);
                PartsWorldSpaceFeedback.Instance.ShowPointsEmission(transform.position, -partLooseAmount);

                GameAnalyticsHelper.Resource(GAResourceFlowType.Sink, "parts", partLooseAmount, "maploot", "baseattack");
            }

            damageSinceLastPartLoose = 0;
        }

        ReceivedDamage?.Invoke(this, damage);
    }

    /// <summary>
    /// This target reports itself as never damaged and always at full life.
    /// </summary>
    public bool IsCompletelyDamaged => false;

    public float RemainingLifePercentage => 1;

    public event Action<IDamagable, Damage> ReceivedDamage;
    public event Action<IDamagable, Damage> BeforeDamage;

    public Vector3 Position => transform.position;

    public float Priority => 1;

    /// <summary>
    /// Counters restart each time the object is enabled, which includes every base-attack
    /// activation.
    /// </summary>
    private void OnEnable()
    {
        damageSinceLastPartLoose = damageSinceLastScrapLoose = 0f;
    }
}
