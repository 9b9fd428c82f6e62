/*
 * Puts the parent character into berserk mode for as long as this component lives. Start adds a
 * damage buff, a size buff of 1.35 and extra enemy priority. Disabling or destroying the component
 * removes all three. The unDidEffects flag makes removal happen once, because a destroyed
 * component gets OnDisable and then OnDestroy.
 */
using UnityEngine;

public class BerserkerMode : MonoBehaviour
{
    IBuffAccounting buffAccounting;
    FightHandler charFighthandler;

    [SerializeField]
    private float buffAdd;
    public float BuffAdd { get => buffAdd; set => buffAdd = value; }

    private const float berserkScaleFactor = 1.35f;
    [SerializeField] private VariableSound startSound;
    [SerializeField] private VariableSound endSound;
    [SerializeField] private int threatMultiplierAdd;

    private bool unDidEffects;

    void Start()
    {
        ActivateBerserk();
    }

    /// <summary>
    /// Start runs only once per component, so enabling it again after OnDisable does not reapply
    /// the effects.
    /// </summary>
    private void ActivateBerserk()
    {
        buffAccounting = GetComponentInParent<EntityBuffs>().BuffAccounting;
        charFighthandler = GetComponentInParent<FightHandler>();

        buffAccounting.AddBuff(this, (int)BuffType.Damage, buffAdd);
        buffAccounting.AddBuff(this, (int)BuffType.Size, berserkScaleFactor);

        charFighthandler.EnemyPriorityMultiplier += threatMultiplierAdd;
        
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(startSound, transform.position);
    }

    private void OnDisable()
    {
        if(!unDidEffects)
        {
            negateBenefits();
        }
    }

    private void OnDestroy()
    {
        if(!unDidEffects)
        {
            negateBenefits();
        }
    }

    /// <summary>
    /// Buffs are removed under the owner key this, the same key used when adding them, and a sound
    /// plays at the end.
    /// </summary>
    private void negateBenefits()
    {
        buffAccounting.RemoveBuff(this, (int) BuffType.Damage);
        buffAccounting.RemoveBuff(this, (int) BuffType.Size);
        charFighthandler.EnemyPriorityMultiplier -= threatMultiplierAdd;
        unDidEffects = true;
        
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(endSound, transform.position);
    }
}
