/*
 * Runs each AIBaseDD that the base executer passes to ExecuteObject by calling its OnUpdate.
 */
using UnityEngine;
using Pathfinding;
using Sirenix.OdinInspector;

public class AIPathDDExecuter : AbstractExecuter<AIPathDDExecuter, AIBaseDD>
{
    protected override void ExecuteObject(AIBaseDD pathDD) {
        pathDD.OnUpdate();
    }
}
