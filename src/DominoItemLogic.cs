/*
 * Runs the domino item, a stacking damage buff for the team. While IsActive is set, each kill
 * reported by the KillObserver adds a stack, up to maxStacks. Each added stack starts its own
 * timer that later takes one stack away. So stacks decay one by one after stackDecayDelay, or
 * after upgradedStackDecayDelay with the upgrade. Wave-start subscription only raises
 * DominoActivated for the UI. DeactivateDomino unsubscribes, removes the buff and resets the
 * stacks to zero.
 */
using System;

using DG.Tweening;


using RandomNumberGeneration;

using Sirenix.OdinInspector;

using UnityEngine;

using Random = System.Random;

public class DominoItemLogic : MonoBehaviour
{
    private int currentStacks;
    private Tween decayTween;
    [SerializeField] private float damageIncreasePerStack = 0.05f;
    private RAGameManager gameManager;
    [SerializeField] private bool isActive;
    private KillObserver killObserver;
    [SerializeField] private int maxStacks = 5;
    [SerializeField] private float stackDecayDelay = 10;
    [SerializeField] private float upgradedStackDecayDelay = 15;
    private bool useUpgrade;

    public bool IsActive
    {
        get => isActive;
        set => isActive = value;
    }

    public event Action<int> StacksUpdated;

    public event Action<bool> DominoActivated;

    public event Action DominoDeactivated;

    private void Awake()
    {
        gameManager = RAGameManager.FindInstance();

        // The kill subscription is made here, for the object's whole life, and is gated by
        // isActive.
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DestroyedDamagable += OnZombieKilled;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= OnWaveStarted;
        }

        if (killObserver != null)
        {
            killObserver.DestroyedDamagable -= OnZombieKilled;
        }
    }

    public void ActivateDomino()
    {
        if (gameManager == null)
        {
            gameManager = RAGameManager.FindInstance();
        }

        // Removing first prevents a double subscription on repeated activation.
        gameManager.WaveStarted -= OnWaveStarted;
        gameManager.WaveStarted += OnWaveStarted;
    }

    /// <summary>
    /// Assumes gameManager is set, which Awake or ActivateDomino does.
    /// </summary>
    public void DeactivateDomino()
    {
        gameManager.WaveStarted -= OnWaveStarted;
        RemoveAllStacks();
        DominoDeactivated?.Invoke();
    }

    public void ActivateDominoUpgrade()
    {
        useUpgrade = true;
    }

    public void DeactivateDominoUpgrade()
    {
        useUpgrade = false;
        DominoDeactivated?.Invoke();
    }

    private void OnWaveStarted(int waveNumber)
    {
        DominoActivated?.Invoke(useUpgrade);
    }

    private void OnZombieKilled(IDamagable zombieDamageable, IDamageDealer dealer)
    {
        if (!isActive)
        {
            return;
        }

        AddStack();
    }


    private void AddStack()
    {
        // At maxStacks no stack or timer is added, but StacksUpdated still fires.
        if (currentStacks < maxStacks)
        {
            currentStacks++;
            // The buff equals stacks times the per-stack increase: 3 stacks at 0.05 give 0.15.
            applyBuffToCharacters(BuffType.DamageFactorSum, currentStacks * damageIncreasePerStack);
            // The delay is chosen when the stack is added; the false argument lets the timer
            // follow the game's time scale.
            DOVirtual.DelayedCall(useUpgrade ? upgradedStackDecayDelay : stackDecayDelay, RemoveStack, false);
        }

        StacksUpdated?.Invoke(currentStacks);
    }

    private void RemoveStack()
    {
        // Timers survive a full reset; one left from before it finds no stack to take.
        if (currentStacks <= 0)
        {
            return;
        }
        currentStacks--;
        // Recomputes the buff from the remaining stacks: going from 3 to 2 at 0.05 gives 0.1.
        updateBuffs(BuffType.DamageFactorSum, currentStacks * damageIncreasePerStack);
        StacksUpdated?.Invoke(currentStacks);
    }

    private void RemoveAllStacks()
    {
        removeBuffs(new[] { BuffType.DamageFactorSum });
        currentStacks = 0;
        StacksUpdated?.Invoke(currentStacks);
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

    /// <summary>
    /// Every survivor's entry from this source is removed before any new one is added.
    /// </summary>
    private void updateBuffs(BuffType type, float value)
    {
        foreach (var character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            character.BuffAccounting.RemoveBuff(this, (int)type);
        }

        foreach (var character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            character.BuffAccounting.AddBuff(this, (int)type, value);
        }
    }
}
