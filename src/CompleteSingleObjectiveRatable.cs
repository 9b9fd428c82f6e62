/*
 * Scores completed mission objectives. Each time a wave is won or the game finishes, the number of
 * objectives completed at that moment is added to a stat in the run stats store. Value multiplies
 * that running total by pointsPerObjective. StartTracking must run before either handler fires,
 * because the handlers use the mission system it looks up.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(
    fileName = "CompleteSingleObjectiveRatable",
    menuName = "ScriptableObjects/RunRating/CompleteSingleObjectiveRatable",
    order = 1
)]
public class CompleteSingleObjectiveRatable : AbstractRunRatingPoints
{
    [SerializeField] private int pointsPerObjective;

    private const string fullPersistencyId = "completeSingleObjective";

    private MissionBasedObjectiveSysten missionSystem;
    private RAGameManager gameManager;

    public override int Value => Count * pointsPerObjective;

    /// <summary>
    /// Reads as 0 while the tutorial is active, whatever the stored stat holds.
    /// </summary>
    public override int Count =>
        GameObjectSingleton<TutorialManager>.Instance.Active ?
            0 :
            RunRatingStatsFactory.Instance.LoadStat(fullPersistencyId);

    public override void StartTracking()
    {
        missionSystem = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MissionBasedObjectiveSysten>();
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWonBegin += OnWaveWonBegin;
        gameManager.BeginGameFinished += OnGameFinished;
    }

    private void OnGameFinished(bool won) => AddCurrentlyCompletedObjectives();

    private void OnWaveWonBegin(int wave) => AddCurrentlyCompletedObjectives();

    private void AddCurrentlyCompletedObjectives()
    {
        // Counts the objectives completed at the moment of the event, not only those completed
        // since the last event.
        int count = missionSystem.CurrentObjectives.Where(o => o.Completed).Count();
        RunRatingStatsFactory.Instance.SaveStat(fullPersistencyId, Count + count);
    }

    public override void StopTracking()
    {
        // The null check lets StopTracking run when StartTracking never did.
        if(gameManager != null)
        {
            gameManager.WaveWonBegin -= OnWaveWonBegin;
            gameManager.BeginGameFinished -= OnGameFinished;
        }
    }
}
