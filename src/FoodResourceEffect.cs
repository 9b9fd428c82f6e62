/*
 * Feeds the survivors when the truck reaches the base, spending food and parts per survivor and
 * killing those who cannot be fed. CalculateSurvivors fixes the feeding order and predicts
 * starvation from the current balances. It raises OnFoodCalculated both when the GUI returns from
 * the game to the base and on arrival. A second later a coroutine feeds each survivor in that
 * order, with visual transfers. Once feeding ends, it flags the dead and records the day's
 * characters. The run's DistributedFood flag links these steps. A won wave clears it, a finished
 * distribution sets it and saves, and a spawn with the flag clear repeats the distribution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;



using RandomNumberGeneration;

using UnityEngine;

using Random = RandomNumberGeneration.Random;

public class FoodResourceEffect : MonoBehaviour
{
    [SerializeField] private GameBalance.GameEconomyAmount foodPerCharacter = new() { Food = 1 };
    [SerializeField] private SaveGameManager saveManager;
    [SerializeField] private DayTrackingPersistency dayTrackingPersistency;

    public GameBalance.GameEconomyAmount FoodPerCharacter => foodPerCharacter;

    private RAGameManager gameManager;
    private SurvivorTruck survivorTruck;
    private List<CharacterBehaviour> characters;
    private GUIStateManager guiStateManager;
    private SurvivorManager survivorManager;

    private bool survivorsScheduledToStarve;
    public bool SurvivorsScheduledToStarve => survivorsScheduledToStarve;
    private GUIState oldState;

    public event Action<bool> OnFoodCalculated;

    public event Action OnBeforeFoodDistributed;

    public event Action<bool> OnFoodDistributed;

    private void Awake()
    {
        survivorTruck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        survivorTruck.OnArrivedAtBase += OnArrivedAtBase;

        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWon += OnWaveWon;

        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnStateChange;

        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        survivorManager.FinishedSpawning += OnSurvivorsSpawned;

        // Records the state at start-up so the next change can be compared with it.
        OnStateChange(guiStateManager.CurrentState);
    }

    private void OnDestroy()
    {
        if (survivorTruck != null)
        {
            survivorTruck.OnArrivedAtBase -= OnArrivedAtBase;
        }

        if (gameManager != null)
        {
            gameManager.WaveWon -= OnWaveWon;
        }

        if (guiStateManager != null)
        {
            guiStateManager.OnStateChange -= OnStateChange;
        }

        if (survivorManager != null)
        {
            survivorManager.FinishedSpawning -= OnSurvivorsSpawned;
        }
    }

    public void ModifyFoodNeeded(GameBalance.GameEconomyAmount newAmount)
    {
        foodPerCharacter = newAmount;
    }

    private void OnSurvivorsSpawned(IEnumerable<CharacterBehaviour> spanedSurvivors)
    {
        // Only the first spawn batch is handled; the handler unsubscribes itself afterwards.
        if(!RunStateFactory.Instance.DistributedFood)
        {
            OnArrivedAtBase();
        }
        survivorManager.FinishedSpawning -= OnSurvivorsSpawned;
    }

    private void OnWaveWon(int wave)
    {
        RunStateFactory.Instance.DistributedFood = false;
    }

    private void OnStateChange(GUIState state)
    {
        // Coming back from the map to the base works out who can be fed before the truck arrives.
        if (oldState == GUIState.Game && state == GUIState.Base)
        {
            CalculateSurvivors();
        }

        oldState = state;
    }

    private void CalculateSurvivors()
    {
        // Survivors holding any SaltCrystal buff are left out of feeding entirely.
        var finalCharacters = new List<CharacterBehaviour>(GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Where(t => t.BuffAccounting.ReadBuffSum((int)BuffType.SaltCrystal) == 0));
        // Seeding with the run seed plus the wave number gives the same feeding order each time
        // for a given run and wave.
        var foodRandomGenerator = new Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + gameManager.WaveInfo.WaveNumber);
        characters = finalCharacters.OrderBy(t => foodRandomGenerator.Next(100)).ToList();
        survivorsScheduledToStarve = false;

        float validatingFood = GameBalance.Instance.FoodBalance.Amount;
        float validatingParts = GameBalance.Instance.PartsBalance.Amount;

        // A dry run on copies of the balances. With 3 food at 1 per survivor and four survivors,
        // the fourth sets the starve flag.
        foreach (CharacterBehaviour _ in characters)
        {
            if (foodPerCharacter.Food > 0)
            {
                if (!GameBalance.SufficientFood(validatingFood, foodPerCharacter))
                {
                    survivorsScheduledToStarve = true;
                }
                else
                {
                    validatingFood -= foodPerCharacter.Food;
                }
            }

            if (foodPerCharacter.Parts > 0)
            {
                if (!GameBalance.SufficientFunds(validatingParts, foodPerCharacter))
                {
                    survivorsScheduledToStarve = true;
                }
                else
                {
                    validatingParts -= foodPerCharacter.Parts;
                }
            }
        }

        OnFoodCalculated?.Invoke(survivorsScheduledToStarve);
    }

    private void OnArrivedAtBase()
    {
        CalculateSurvivors();
        DOVirtual.DelayedCall(1f, PerformFoodDistribution, false);
    }

    private void PerformFoodDistribution()
    {
        StartCoroutine(DistributionRoutine());
    }

    private IEnumerator DistributionRoutine()
    {
        bool characterDied = false;
        // Spreads about 0.2 seconds of transfers over each survivor: 1 food plus 1 part gives 0.1
        // seconds per unit.
        float delayTime = 0.2f / (foodPerCharacter.Food + foodPerCharacter.Parts);
        var feedingWaitDelay = new WaitForSeconds(delayTime);
        var StarvedWaitDelay = new WaitForSeconds(0.5f);

        OnBeforeFoodDistributed?.Invoke();

        // With both costs at or below 0.5, no one is fed or starved, and the wrap-up below still
        // runs.
        if (foodPerCharacter.Food > 0.5f || foodPerCharacter.Parts > 0.5f)
        {
            foreach (var character in characters)
            {
                if (character == null)
                {
                    continue;
                }
                
                // The real balances are checked again here; the earlier dry run only predicted the
                // outcome.
                bool hasFood = foodPerCharacter.Food == 0 || GameBalance.Instance.SufficientFood(foodPerCharacter);
                bool hasParts = foodPerCharacter.Parts == 0 || GameBalance.Instance.SufficientFunds(foodPerCharacter);

                if (!hasFood || !hasParts)
                {
                    StarvedWorldSpaceFeedback.Instance.ShowEmission(character.transform.position, 0f);
                    // The damage amount is far above any health, so the survivor dies of
                    // starvation.
                    character.DealDamage(new Damage { damage = 1000000, damageType = DamageType.Starvation });
                    characterDied = true;
                    yield return StarvedWaitDelay;
                    continue;
                }

                GameBalance.Instance.FoodBalance.AddAmount(-foodPerCharacter.Food);
                GameBalance.Instance.PartsBalance.AddAmount(-foodPerCharacter.Parts);

                for (int i = 0; i < foodPerCharacter.Food; i++)
                {
                    GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.TransferOneFoodToSurvivor(character.transform);
                    yield return feedingWaitDelay;
                }

                if (foodPerCharacter.Parts > 0)
                {
                    GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.PlayPartsSound(foodPerCharacter.Parts * delayTime);
                }

                for (int i = 0; i < foodPerCharacter.Parts; i++)
                {
                    GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.TransferOnePartToSurvivor(character.transform);
                    yield return feedingWaitDelay;
                }
            }
        }

        gameManager.WaveCleanup.FlagDeadCharacters();
        // Characters are stored under the previous wave number.
        dayTrackingPersistency.AddCharactersForDay(gameManager.WaveInfo.WaveNumber - 1, RunStateFactory.Instance.Characters);
        yield return null;

        OnFoodDistributed?.Invoke(characterDied);

        FinishDistributing();
    }

    private void FinishDistributing()
    {
        survivorsScheduledToStarve = false;

        // With no survivor left alive the game ends as lost, and neither the flag nor a save is
        // written.
        if (GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Length == 0)
        {
            gameManager.GameOver(false);
            return;
        }

        RunStateFactory.Instance.DistributedFood = true;
        saveManager.Save();
        saveManager.Persist();
    }
}
