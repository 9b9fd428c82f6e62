/*
 * Adds one counted day for each won wave at which every current mission objective is complete. The
 * tally is stored in the run stats and scored at pointsPerCompletedDay each.
 */
using System.Linq;

using UnityEngine;

[CreateAssetMenu]
public class CompletedAllObjectivesRunRating : AbstractRunRatingPoints
{
    [SerializeField] private int pointsPerCompletedDay;

    private const string fullPersistencyId = "completedAllObjectivesPerDay";

    private MissionBasedObjectiveSysten missionSystem;
    private RAGameManager gameManager;

    public override int Value => Count * pointsPerCompletedDay;

    public override int Count =>
        GameObjectSingleton<TutorialManager>.Instance.Active ?
            0 :
            RunRatingStatsFactory.Instance.LoadStat(fullPersistencyId);

    public override void StartTracking()
    {
        missionSystem = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MissionBasedObjectiveSysten>();
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWonBegin += OnWaveWonBegin;
    }

    private void OnWaveWonBegin(int wave)
    {
        // All returns true for an empty objective list, so a wave won with no current objectives
        // also counts.
        if (missionSystem.CurrentObjectives.All(o => o.Completed))
            RunRatingStatsFactory.Instance.SaveStat(fullPersistencyId, Count + 1);
    }

    public override void StopTracking()
    {
        // Lets StopTracking run without a prior StartTracking.
        if (gameManager != null)
        {
            gameManager.WaveWonBegin -= OnWaveWonBegin;
        }
    }
}
