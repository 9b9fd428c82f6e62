/*
 * Levels up chosen survivors when a wave is won and plays their level-up effects once the truck
 * reaches the base. Flags select all living survivors, the highest-level one, the lowest-level
 * one, or any mix. WaveWon raises levels without effects and keeps the chosen survivors in fields.
 * OnArrivedAtBase plays the effects for those survivors and clears the fields.
 */
using System.Linq;

using UnityEngine;

public class IncreaseLevelOnWaveWon : MonoBehaviour
{
    private RAGameManager gameManager;
    private CharacterBehaviour[] characters;
    [SerializeField] private bool levelLowest;
    [SerializeField] private bool levelHighest;
    [SerializeField] private bool levelAll;
    private SurvivorTruck truck;
    private CharacterBehaviour currentLowest;
    private CharacterBehaviour currentHighest;
    private CharacterBehaviour[] currentAll;
    
    public bool LevelHighest
    {
        get => levelHighest;
        set => levelHighest = value;
    }

    public bool LevelLowest
    {
        get => levelLowest;
        set => levelLowest = value;
    }
    public bool LevelAll
    {
        get => levelAll;
        set => levelAll = value;
    }

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWonBegin += WaveWon;

        truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        truck.OnArrivedAtBase += OnArrivedAtBase;
    }

    private void OnArrivedAtBase()
    {
        // When all survivors were levelled, only their effects play; the separate highest and
        // lowest effects are skipped.
        if (currentAll != null)
        {
            foreach (var c in currentAll)
            {
                c.GetComponentInChildren<CharacterRank>().levelUpEffect();
            }
        }
        else
        {
            if (currentLowest != null)
            {
                currentLowest.GetComponentInChildren<CharacterRank>().levelUpEffect();
            }

            if (currentHighest != null)
            {
                currentHighest.GetComponentInChildren<CharacterRank>().levelUpEffect();
            }
        }

        currentHighest = null;
        currentLowest = null;
        currentAll = null;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveWonBegin -= WaveWon;
        }

        if (truck != null)
        {
            truck.OnArrivedAtBase -= OnArrivedAtBase;
        }
    }

    private void WaveWon(int wave)
    {
        if (!levelHighest && !levelLowest && !levelAll)
        {
            return;
        }
        
        characters = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;
        // Sorted by level ascending, and survivors at level 19 are excluded from the highest and
        // lowest picks.
        var sorted = characters.OrderBy(t => t.Character.Stats.Level).Where(t => t.Character.Stats.Level != 19).ToArray();

        if (levelAll)
        {
            // The all option uses the unfiltered list, so level-19 survivors are included.
            currentAll = characters;
            if (currentAll != null)
            {
                foreach (var c in currentAll)
                {
                    c.GetComponentInChildren<CharacterRank>().IncreaseLevelWithoutEffect();
                }
            }
        }

        if (levelHighest)
        {
            // A survivor picked by more than one option is raised once for each. With one eligible
            // survivor, highest and lowest pick the same one.
            currentHighest = sorted.LastOrDefault();
            if (currentHighest != null)
            {
                currentHighest.GetComponentInChildren<CharacterRank>().IncreaseLevelWithoutEffect();
            }
        }

        if (levelLowest)
        {
            currentLowest = sorted.FirstOrDefault();
            if (currentLowest != null)
            {
                currentLowest.GetComponentInChildren<CharacterRank>().IncreaseLevelWithoutEffect();
            }
        }
    }
}
