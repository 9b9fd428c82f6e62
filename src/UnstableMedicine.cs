/*
 * Trades health now for more health later. On Start it damages its character down to 1 health, and
 * after one real-time second it heals the character back in steps. When the steps are done it
 * raises maximum health by 2, or by 4 when upgraded, and destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class UnstableMedicine : MonoBehaviour
{
    private CharacterBehaviour myChar;
    private RAGameManager gameManager;

    [SerializeField]
    private float intervall;
    [SerializeField]
    private float duration;
    public float Duration { get => duration; set => duration = value; }

    private bool isHealing = false;
    private float lastHealTime;
    private int numberOfHeals;

    [SerializeField]
    private bool isUpgraded;
    public bool IsUpgraded { get => isUpgraded; set => isUpgraded = value; }

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        gameManager = RAGameManager.FindInstance();
        TriggerHeal();
    }

    void Update()
    {
        if(!isHealing)
        {
            return;
        }

        if (Time.time >= lastHealTime + intervall)
        {
            lastHealTime = Time.time;
            // Each step heals MaxHealth / Duration * intervall. With 100 max health, duration 10
            // and interval 0.5 that is 5 per step, and 20 steps, which is Duration / intervall,
            // restore 100.
            myChar.Character.Stats.Heal(myChar.Character.Stats.MaxHealth / Duration * intervall);
            numberOfHeals++;
            if(numberOfHeals >= Duration / intervall)
            {
                myChar.Character.Stats.IncreaseMaxHealth(IsUpgraded ? 4 : 2);
                Destroy(gameObject);
            }
        }
    }

    private void TriggerHeal()
    {
        numberOfHeals = 0;
        // Damage equal to current health minus 1 leaves the character at 1 health.
        myChar.DealDamage(new Damage { damage = myChar.Character.Stats.CurrentHealth - 1});
        DOVirtual.DelayedCall(1, () =>
        {
            isHealing = true;
        }, true);
    }
}
