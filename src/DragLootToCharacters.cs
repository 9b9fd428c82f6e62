/*
 * Pulls a currency loot object toward the nearest character. The component has no Update of its
 * own. While enabled, it registers with the LootDragExecuter singleton, and searching and dragging
 * happen only when SearchForTarget and DragToTarget are called. A search keeps the closest
 * character within pullRange. Dragging moves the loot faster the closer it gets, and hands the
 * loot over once it is within reach.
 */
using UnityEngine;
using Unity.Mathematics;
using static Unity.Mathematics.math;

public class DragLootToCharacters : MonoBehaviour
{

    public CharacterBehaviour Target { get; private set; }

    private const float delayBetweenSearches = 0.25f;
    private const float pullRange = 15f;
    private const float lootActionRadius = 0.5f;
    private const float pullSpeed = 2f;

    private AbstractCurrencyLoot loot;
    private LootDragExecuter executer;
    private Transform myTransform;
    private float lastSearchTimeStamp;

    public bool HasTarget {  get { return Target != null; } }

    void OnEnable()
    {
        myTransform = transform;
        loot = GetComponent<AbstractCurrencyLoot>();
        executer = GameObjectSingleton<LootDragExecuter>.Instance;
        executer.Register(this);
    }

    void OnDisable()
    {
        if (executer != null)
            executer.Deregister(this);
    }

    public bool ReadyToSearchForTarget ()
    {
        // Example: a search at time 10.0 makes the next one ready at 10.25.
        return lastSearchTimeStamp + delayBetweenSearches <= Time.time;
    }

    /// <summary>
    /// Compares squared distances against 15 × 15 = 225 to avoid square roots. If no character is
    /// in range, the previous Target is kept. An empty array returns before the timestamp is
    /// updated.
    /// </summary>
    public void SearchForTarget (CharacterBehaviour[] charactersToSearch)
    {
        if (charactersToSearch.Length == 0)
            return;

        CharacterBehaviour candidate = null;
        float bestCandidateSqrMagnitude = pullRange * pullRange;
        Vector2 myPos = myTransform.position;

        foreach (var activeCharacter in charactersToSearch)
        {
            // Search distance uses only XY, while DragToTarget measures full 3D distance.
            float sqrMagnitude = Unity.Mathematics.math.distancesq((float2)myPos, (float2)(Vector2)activeCharacter.transform.position);
            if (sqrMagnitude >= bestCandidateSqrMagnitude)
                continue;

            candidate = activeCharacter;
            bestCandidateSqrMagnitude = sqrMagnitude;
        }

        if (candidate != null)
        {
            Target = candidate;
        }

        lastSearchTimeStamp = Time.time;
    }

    public void DragToTarget ()
    {
        if (!loot.IsDraggableBy(Target))
            return;

        Vector3 myCurrentPosition = myTransform.position;
        Vector3 targetPosition = Target.Position;
        float distanceToTarget = Unity.Mathematics.math.distance((float3)myCurrentPosition, (float3)targetPosition);

        if (distanceToTarget > pullRange)
        {
            Target = null;
            return;
        }

        // Points from the target to the loot, so subtracting it below moves the loot toward the
        // target.
        Vector3 direction = (myCurrentPosition - targetPosition).normalized;

        // Speed scales inversely with distance. With deltaTime 0.02 and distance 5, 2 × 0.3 / 5 =
        // 0.12 units this frame. The clamp stops the loot at the target rather than past it.
        float pullDistance = pullSpeed * (Time.deltaTime * pullRange)/distanceToTarget;
        pullDistance = Unity.Mathematics.math.clamp(pullDistance, 0, distanceToTarget);


        myTransform.position -= (pullDistance * direction);

        // Uses the distance from before this frame's move. Example: at distance 0.4 the raw pull
        // of 1.5 clamps to 0.4, which is ≤ 0.5, so the loot is handed over.
        if (distanceToTarget <= 1 && pullDistance <= lootActionRadius)
        {
            loot.DraggedToCharacter(Target);
        }
    }
}
