/*
 * Adds one buff to the StupidEnemy found among its parents while enabled and removes it when
 * disabled. The applied flag keeps AddBuff and RemoveBuff calls paired, so this component never
 * adds its buff twice. When the enemy becomes fully damaged it calls ForceDestroy on the
 * destroyer.
 */
using UnityEngine;

public class AddBuffToStupidEnemy : MonoBehaviour
{
    [SerializeField] private BuffType buff;
    [SerializeField] private float buffAmount;

    [SerializeField] private DestroyAfterDuration destroyer;
    
    private StupidEnemy stupidEnemy;

    private bool applied;

    /// <summary>
    /// Before the first OnEnable there is no enemy yet, so only the value is stored; after that the
    /// buff is removed and re-added with the new amount.
    /// </summary>
    public void SetBuffAmount(float input)
    {
        buffAmount = input;

        if (stupidEnemy == null)
        {
            return;
        }
        
        removeBuff();
        applyBuff();
    }
    
    void OnEnable()
    {
        stupidEnemy = GetComponentInParent<StupidEnemy>();
        stupidEnemy.ReceivedDamage += OnEnemyDamaged;
            
        applyBuff();
    }

    void OnDisable()
    {
        if (stupidEnemy != null)
        {
            stupidEnemy.ReceivedDamage -= OnEnemyDamaged;
            removeBuff();
        }

        // Reset even when no enemy was found, so the next OnEnable applies the buff afresh.
        applied = false;
    }

    private void OnEnemyDamaged(IDamagable damagable, Damage damage)
    {
        if(!damagable.IsCompletelyDamaged)
            return;

        destroyer.ForceDestroy();
    }

    private void applyBuff()
    {
        if (applied)
            return;
        
        stupidEnemy.BuffAccounting.AddBuff(this, (int)buff, buffAmount);
        applied = true;
    }

    private void removeBuff()
    {
        if (!applied)
            return;
        stupidEnemy.BuffAccounting.RemoveBuff(this, (int)buff);
        applied = false;
    }
}
