/*
 * Reads the point ratables and the multipliers from two list assets. It starts and stops their
 * tracking together and combines their values into scores. Both arrays are fetched afresh on each
 * access.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(
	fileName = "RunRater",
	menuName = "ScriptableObjects/RunRater",
	order = 0
)]
public class RunRater : ScriptableObject
{
    [SerializeField] private RunMultiplierList multiplierList;
    [SerializeField] private RunRatableList ratableList;

    private IRunRatingPoints[] ratables => ratableList.Objects<IRunRatingPoints>();

    /// <summary>
    /// Sorted ascending by Value, so the highest-scoring ratable comes last.
    /// </summary>
    public IRunRatingPoints[] OrderedRatables => ratables.OrderBy(r => r.Value).ToArray();

    private IRunRatingMultiplier[] multipliers => multiplierList.Objects<IRunRatingMultiplier>();

    public IRunRatingMultiplier[] OrderedRatingMulitpliers => multipliers.OrderBy(r => r.BonusMultiplier).ToArray();


    public int PointsScore
    {
        get
        {
            if (ratables == null || ratables.Length == 0)
            {
                return 0;
            }

            return ratables.Sum(r => r.Value);
        }
    }

    public int FinalScore
    {
        get
        {
            // With no ratables the score is 0, even if multipliers are listed.
            if (ratables == null || ratables.Length == 0)
            {
                return 0;
            }
        
            int pointsSum = ratables.Sum(r => r.Value);
            // Each multiplier gets the same base sum: 1000 points with bonuses of 200 and 100
            // gives 1300.
            return pointsSum + multipliers.Sum(m => m.Value(pointsSum));
        }
    }

    public void StartTracking()
    {
        // Ratables start before multipliers, and StopTracking keeps the same order.
        foreach (var ratable in ratables)
        {
            ratable.StartTracking();
        }

        foreach (var multi in multipliers)
        {
            multi.StartTracking();
        }
    }

    public void StopTracking()
    {
        foreach (var ratable in ratables)
        {
            ratable.StopTracking();
        }

        foreach (var multi in multipliers)
        {
            multi.StopTracking();
        }
    }
}
