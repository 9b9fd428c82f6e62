/*
 * Grants the team a buff that grows with the summed counts of the referenced run-rating sources.
 * Once ActivateCalculator subscribes it to wave starts, each wave start applies the damage buff to
 * every living survivor. When the upgrade flag is set, it also applies an equal attack-speed and
 * perception buff. DeactivateCalculator needs a prior activation, since it uses the stored game
 * manager. It removes all three buff types and raises CalcDeactivated.
 */
using System;
using System.Linq;

using UnityEngine;

using Object = System.Object;

public class CalculatorItemLogic : MonoBehaviour
{
    [SerializeField] private float apsAndPrecisionBuffPerStep;
    [SerializeField] private float damageBuffPerStep;
    private RAGameManager gameManager;
    [SerializeField] private AbstractRunRatingPoints[] ratingReferences;
    [SerializeField] private int stepSize;
    private bool useUpgrade;

    public event Action<bool> CalcActivated;

    public event Action CalcDeactivated;

    public void ActivateCalculator()
    {
        gameManager = RAGameManager.FindInstance();
        // Removing the handler first keeps repeated activation from subscribing it twice.
        gameManager.WaveStarted -= OnWaveStarted;
        gameManager.WaveStarted += OnWaveStarted;
    }

    private void OnWaveStarted(int waveNumber)
    {
        float calculatedDamageBuff = CalculatedDamageBuff();
        applyBuffToCharacters(BuffType.DamageFactorSum, calculatedDamageBuff);
        // Listeners learn whether the upgrade buffs follow.
        CalcActivated?.Invoke(useUpgrade);

        if (!useUpgrade)
        {
            return;
        }

        float apsAndPrecisionBuff = CalculateApsAndPrecisionBuff();
        applyBuffToCharacters(BuffType.AttackSpeedFactor, apsAndPrecisionBuff);
        applyBuffToCharacters(BuffType.PerceptionSum, apsAndPrecisionBuff);
    }

    public float CalculateApsAndPrecisionBuff()
    {
        var steps = calculateSteps();
        return steps * apsAndPrecisionBuffPerStep;
    }

    public float CalculatedDamageBuff()
    {
        var steps = calculateSteps();
        return steps * damageBuffPerStep;
    }

    /// <summary>
    /// Whole steps of stepSize counts: 23 counts with stepSize 10 give 2 steps, so a per-step value
    /// of 0.05 gives 0.1.
    /// </summary>
    private float calculateSteps()
    {
        return Mathf.Floor(killSum() / (float)stepSize);
    }

    private void applyBuffToCharacters(BuffType buffType, float value)
    {
        foreach (var character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            character.BuffAccounting.AddBuff(this, (int)buffType, value);
        }
    }

    private void removeBuffs(BuffType[] buffTypes)
    {
        foreach (var character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            foreach (var buffType in buffTypes)
            {
                character.BuffAccounting.RemoveBuff(this, (int)buffType);
            }
        }
    }

    private int killSum()
    {
        return ratingReferences.Sum(r => r.Count);
    }

    public void DeactivateCalculator()
    {
        gameManager.WaveStarted -= OnWaveStarted;
        removeBuffs(new[] { BuffType.DamageFactorSum, BuffType.AttackSpeedFactor, BuffType.PerceptionSum });
        CalcDeactivated?.Invoke();
    }

    public void ActivateCalcUpgrade()
    {
        useUpgrade = true;
    }

    public void DeactivateCalcUpgrade()
    {
        useUpgrade = false;
        CalcDeactivated?.Invoke();
    }
}
