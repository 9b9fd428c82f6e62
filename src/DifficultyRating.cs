/*
 * Applies a difficulty-dependent multiplier. StartTracking records the selected difficulty. The
 * name, bonus multiplier and point bonus are then looked up from the configured mapping entry for
 * that difficulty, with defaults when none applies.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu]
public class DifficultyRating : AbstractRunRatingMultiplier
{
    private Difficulty currentDifficulty;

    public override string Name => diffMappingBasedValue(base.Name, d => Loca.Get( d.nameOverride));

    public override int Value(int points)
    {
        float bonusMulti = diffMappingBasedValue(0f, d => d.bonusMultiplier);
        // Returns only the bonus part: 1000 points with a multiplier of 0.2 gives 200, truncated
        // toward zero.
        return (int)(points * bonusMulti);
    }

    [SerializeField] private DifficultyToMutliplierMapping[] _difficultyToMutliplier;

    private T diffMappingBasedValue<T>(T defaultValue, System.Func<DifficultyToMutliplierMapping, T> resultGenerator)
    {
        var mapping = _difficultyToMutliplier.FirstOrDefault(d => d.diff == currentDifficulty);

        // A mapping without a difficulty set yields defaultValue instead.
        if (mapping.diff == null)
            return defaultValue;

        return resultGenerator(mapping);
    }

    public override void StartTracking()
    {
        currentDifficulty = null;
        currentDifficulty = GameObjectSingleton<DifficultySelectionState>.Instance.CurrentDifficulty;
    }

    public override void StopTracking()
    {
    }

    public override float BonusMultiplier => diffMappingBasedValue(0f, d => d.bonusMultiplier);
}
