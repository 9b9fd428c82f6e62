using UnityEngine;

/// <summary>
/// Gathers the squad at a point: the survivors walk there and, while the tactic is active, only
/// look for targets within the regroup radius around it.
/// </summary>
public class SquadRegroupTactic : MonoBehaviour
{
    [SerializeField] private float regroupRadius = 6f;
    [SerializeField] private float priority = 10f;
    [SerializeField] private float spread = 1.5f;

    private SurvivorManager survivorManager;

    /// <summary>
    /// The point the squad gathers at, handed to each survivor as its search override.
    /// </summary>
    public class RegroupPoint : ITargetSearchParameterOverride
    {
        public Vector3 Position { get; set; }

        public float Radius { get; set; }

        public float Priority { get; set; }

        public Vector3 TargetSearchPosition => Position;

        public float TargetSearchRadius => Radius;
    }

    public RegroupPoint RegroupToken { get; } = new RegroupPoint();

    public bool Activated { get; private set; }

    private void OnEnable()
    {
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        survivorManager.SurvivorAdded += OnSurvivorAdded;
    }

    private void OnDisable()
    {
        if (survivorManager != null)
            survivorManager.SurvivorAdded -= OnSurvivorAdded;
    }

    private void OnSurvivorAdded(CharacterBehaviour survivor)
    {
        if (Activated)
            regroupSurvivor(survivor);
    }

    public void RegroupForPos(Vector3 position)
    {
        RegroupToken.Position = position;
        RegroupToken.Radius = regroupRadius;
        RegroupToken.Priority = priority;
        Activated = true;

        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
            regroupSurvivor(survivor);
    }

    public void Deactivate()
    {
        if (!Activated)
            return;
        Activated = false;

        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            if (survivor == null || survivor.Equals(null))
                continue;
            survivor.SearchParameterOverrides.Remove(RegroupToken);
            survivor.ReEvaluateTarget();
        }
    }

    private void regroupSurvivor(CharacterBehaviour survivor)
    {
        if (survivor == null || survivor.Equals(null))
            return;

        survivor.SearchParameterOverrides.Add(RegroupToken);
        if (!survivor.IsVisible)
            return;

        survivor.ReEvaluateTarget();
        // Without anything to do near the point, the survivor walks to its own spot around it.
        if (survivor.CurrentTarget == null || survivor.CurrentTarget.Equals(null))
        {
            var destination = RegroupToken.Position + RandomExtension.RandomPointOnUnitCircle(spread);
            survivor.MoveTowards(destination, true);
        }
    }
}
