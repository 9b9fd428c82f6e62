using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs the objectives a mission sets for its day (or a factory room for its part of the final
/// wave). A list set before the wave starts is started when the wave begins; the day's objectives
/// stop when the wave is won or the game ends.
/// </summary>
public class MissionBasedObjectiveSysten : ObjectiveSystem
{
    private RAGameManager gameManager;
    private ObjectiveList pendingObjectives;
    private readonly Dictionary<AbstractObjectiveDefinition, int> dynamicTargets = new Dictionary<AbstractObjectiveDefinition, int>();

    private void Awake()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.BeforeWaveStart += OnBeforeWaveStart;
            gameManager.WaveWon += OnWaveWon;
            gameManager.GameFinished += OnGameFinished;
        }
    }

    protected override void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.BeforeWaveStart -= OnBeforeWaveStart;
            gameManager.WaveWon -= OnWaveWon;
            gameManager.GameFinished -= OnGameFinished;
        }
        base.OnDestroy();
    }

    public void SetupObjectivesForDay(ObjectiveList objectives)
    {
        if (gameManager != null && gameManager.WaveInfo != null && gameManager.WaveInfo.IsWaveRunning)
        {
            pendingObjectives = null;
            startObjectives(objectives);
        }
        else
        {
            pendingObjectives = objectives;
        }
    }

    /// <summary>
    /// Adds one to the target of an objective whose target depends on the map (houses, cars); a
    /// raise before the objective starts is kept for the day and added when it starts.
    /// </summary>
    public void IncreaseTargetForDynamicObjective(AbstractObjectiveDefinition objective)
    {
        if (objective == null)
        {
            return;
        }
        dynamicTargets.TryGetValue(objective, out int count);
        dynamicTargets[objective] = count + 1;
        if (CurrentObjectives.Contains(objective))
        {
            objective.IncreaseQuantity(1);
        }
    }

    protected override void OnObjectiveStarted(IGameObjective objective)
    {
        var definition = objective as AbstractObjectiveDefinition;
        if (definition != null && dynamicTargets.TryGetValue(definition, out int count))
        {
            definition.IncreaseQuantity(count);
        }
    }

    private void startObjectives(ObjectiveList objectives)
    {
        var list = objectives == null
            ? new List<IGameObjective>()
            : objectives.Objectives.Where(o => o != null).Cast<IGameObjective>().ToList();
        SetObjectives(list);
    }

    private void OnBeforeWaveStart()
    {
        if (pendingObjectives != null)
        {
            var objectives = pendingObjectives;
            pendingObjectives = null;
            startObjectives(objectives);
        }
    }

    private void OnWaveWon(int wave)
    {
        endDay();
    }

    private void OnGameFinished(bool won)
    {
        endDay();
    }

    private void endDay()
    {
        ClearObjectives();
        dynamicTargets.Clear();
    }
}
