/*
 * Gives the parent character a MELEE_DAMAGE buff in proportion to all food held, stored plus
 * temporary, scaled by the skill's level percentage. The buff is recomputed at each wave start and
 * whenever the temporary balance changes, and OnDestroy removes both subscriptions.
 */
using UnityEngine;

public class IncreasedDamagePerApple : MonoBehaviour
{
    [SerializeField] private AbstractCharacterSkill skill;
    private CharacterBehaviour myChar;
    private RAGameManager gameManager;
    private GameBalance gameBalance;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += updateDamageBuff;
        gameBalance = GameBalance.Instance;
        gameBalance.TemporaryBalanceChanged += OnTemporaryBalanceChanged;
    }

    private void OnTemporaryBalanceChanged(GameBalance.GameEconomyAmount amount)
    {
        updateDamageBuff(0);
    }

    private void updateDamageBuff(int wave)
    {
        // Example: base 2 and per-level 1 at level 3 give 0.05; with 10 stored and 4 temporary
        // food the buff is 0.05 * 14 = 0.7.
        var skillPercentage = (skill.SkillBaseValue + skill.SkillPerLevelValue * myChar.Character.Stats.Level) * 0.01f;
        myChar.BuffAccounting.AddBuff(this, Buff_Types.MELEE_DAMAGE, skillPercentage * (gameBalance.FoodBalance.Amount + gameBalance.TemporaryBalance.Food));
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= updateDamageBuff;
        }

        if(gameBalance != null)
        {
            gameBalance.TemporaryBalanceChanged -= OnTemporaryBalanceChanged;
        }
    }
}
