/*
 * At each wave start, gives the parent character an AllDamage buff of 1% per character level per
 * dead character in the run, with this component as the buff's source.
 */
using System.Linq;
using UnityEngine;

public class IncreasedDamagePerDeadSurvivor : MonoBehaviour
{
    private CharacterBehaviour myChar;

    private RAGameManager gameManager;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += updateBuff;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= updateBuff;
        }
    }

    private void updateBuff(int wave)
    {
        Character[] deadSurvivors = RunStateFactory.Instance.Characters
                                                   .Where(t => t.Stats.IsDead).ToArray();

        // Level 5 with 2 dead characters gives 0.01 * 5 * 2 = 0.1.
        float dmg = 0.01f * myChar.Character.Stats.Level * deadSurvivors.Length;

        myChar.BuffAccounting.AddBuff(this, BuffAccounting.BuffType.AllDamage, dmg);
    }
}
