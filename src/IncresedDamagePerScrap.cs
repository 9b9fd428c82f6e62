/*
 * At each wave start, sets a MELEE_DAMAGE buff on the parent character from its level and the
 * parts balance.
 */
using UnityEngine;

public class IncresedDamagePerScrap : MonoBehaviour
{
    private CharacterBehaviour myChar;
    private RAGameManager gameManager;
    private GameBalance gameBalance;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += updateDamageBuff;
        gameBalance = GameBalance.Instance;
    }

    private void updateDamageBuff(int wave)
    {
        // Example: level 1 with 500 parts gives 0.0005 * 2 * 500 = 0.5.
        myChar.BuffAccounting.AddBuff(this, Buff_Types.MELEE_DAMAGE, 0.0005f * (1 + myChar.Character.Stats.Level) * gameBalance.PartsBalance.Amount);
    }

    private void OnDestroy()
    {
        gameManager.WaveStarted -= updateDamageBuff;
    }
}
