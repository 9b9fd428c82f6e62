/*
 * Scores the active run modifiers matched by the filter, but only once the final wave has been
 * won.
 */
using UnityEngine;

[CreateAssetMenu(
     fileName = "NegativeModifierRunRating",
     menuName = "ScriptableObjects/RunRating/NegativeModifierRunRating",
     order = 2)]
public class NegativeModifierRunRating : AbstractRunRatingPoints
{
    [SerializeField] private AbstractObjectListFilter filteredBuffList;

    private FinalWaveController finalWaveController;
    private RAGameManager gameManager;

    public override int Value
    {
        get
        {
            // Reads the stat that WinRatingPoints writes at each won wave.
            if (RunRatingStatsFactory.Instance.LoadStat("wave_won") != 1)
            {
                return 0;
            }

            // Grows faster than linearly: 1 modifier gives 2*1*40 = 80, and 2 give 2*2*41 = 164.
            return Mathf.RoundToInt(2 * Count * (Count + 39));
        }
    }

    public override int Count => filteredBuffList.Objects<AbstractRunModifier>().Length;

    public override void StartTracking()
    {
    }

    public override void StopTracking()
    {
    }
}
