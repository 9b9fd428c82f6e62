using UnityEngine;

/// <summary>
/// The objectives set for one mission day or one factory room.
/// </summary>
[CreateAssetMenu(menuName = "RA/Objective List")]
public class ObjectiveList : ScriptableObject
{
    [SerializeField] private AbstractObjectiveDefinition[] objectives = new AbstractObjectiveDefinition[0];

    public AbstractObjectiveDefinition[] Objectives => objectives;
}
