/*
 * Keeps a HEALTH buff on the parent character equal to (level + 1) times the food balance,
 * recomputed whenever that balance changes.
 */
using DG.Tweening;
using UnityEngine;

public class IncreaseMaxHpPerFood : MonoBehaviour
{
    private GameBalance gameBalance;
    private CharacterBehaviour myChar;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        gameBalance = GameBalance.Instance;
        gameBalance.FoodBalance.BalanceChanged += FoodChanged;
        // The delayed call sets the first buff one second after Start; FoodChanged ignores its
        // amount argument.
        DOVirtual.DelayedCall(1, () => FoodChanged(0));
    }

    private void FoodChanged(float amount)
    {
        myChar.BuffAccounting.AddBuff(this, Buff_Types.HEALTH, (1 + myChar.Character.Stats.Level) * gameBalance.FoodBalance.Amount);
    }

    private void OnDestroy()
    {
        gameBalance.FoodBalance.BalanceChanged -= FoodChanged;
    }
}
