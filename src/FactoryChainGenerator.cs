/*
 * Builds a random production line at start-up from preset points in the scene. One point with free
 * connections is chosen to feed an exit, every machine's Destination is chained along the
 * centralPoints list toward that point, and belts are placed and flipped to match the flow.
 * Ingredient spawners are then attached to random free connections. Each ingredient's types are
 * pushed down the Destination chain so every downstream combiner learns what it needs and what to
 * output. Used connections are removed and emptied points pruned between placements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FactoryChainGenerator : MonoBehaviour
{
    /// <summary>
    /// A machine location set in the inspector. Its connections list holds free attachment spots
    /// and shrinks as the exit and spawners take them.
    /// </summary>
    [Serializable]
    public struct FactoryCentralPoint
    {
        public Transform transform;
        public List<FactoryConnection> connections;
        public Direction direction;

        /// <summary>
        /// Looked up from the transform's children on every access, so struct copies still reach
        /// the same combiner.
        /// </summary>
        public FactoryItemCombiner machine
        {
            get
            {
                return transform.GetComponentInChildren<FactoryItemCombiner>();
            }
        }
    }
    
    [Serializable]
    public struct FactoryConnection
    {
        public Transform transform;
        public Direction direction;
    }

    [Header("Branch Structure")]
    [SerializeField] private List<FactoryCentralPoint> centralPoints;
    
    [Header("Ingredients")]
    [SerializeField] private FactoryItemSpawner spawnerPrefab;
    [SerializeField] private List<FactoryItem> Ingredients;
    [SerializeField] private List<FactoryItem> comboIngredients;
    
    [Header("Ending")]
    [SerializeField] private FactoryItemExit endPrefab;
    [SerializeField] private List<FactoryItem> possibleFinalItems;

    [Header("Conveyor Belts")]
    [SerializeField] private List<ConveyorBelt> beltPrefabs;
    
    /// <summary>
    /// Random.Range on ints excludes its upper bound, hence the + 1 in Start.
    /// </summary>
    [SerializeField] private int minIngredients = 5;
    [SerializeField] private int maxIngredients = 5;
    
    private void Start()
    {
        // find initial central point for ending production line
        List<FactoryCentralPoint> validConnections = centralPoints.Where(t => t.connections.Count > 0).ToList();
        // This index starts in the filtered list and is then mapped to the matching index in
        // centralPoints, which is what the later comparisons use.
        int selectedPointIndex = UnityEngine.Random.Range(0, validConnections.Count);
        FactoryCentralPoint initialPoint = validConnections[selectedPointIndex];
        selectedPointIndex = centralPoints.FindIndex(t => t.transform == initialPoint.transform);
        
        // set end
        FactoryConnection initialConnection = initialPoint.connections[UnityEngine.Random.Range(0, initialPoint.connections.Count)];
        // The entries are structs, but connections is a List reference, so removing from this copy
        // also removes from the entry stored in centralPoints.
        initialPoint.connections.Remove(initialConnection);
        var exit = Instantiate(endPrefab, initialConnection.transform.position, Quaternion.identity, initialConnection.transform);
        
        // add connector belt line
        Instantiate(GetBeltPrefab(initialConnection.direction), 
            initialConnection.transform.position, Quaternion.identity, initialConnection.transform).FlipDirection();
        
        // set displays
        for (int i = 0; i < centralPoints.Count; i++)
        {
            // The last point gets no belt. Belts at or after the selected index are flipped so
            // that both sides run toward it.
            if (i < (centralPoints.Count - 1))
            {
                var belt = Instantiate(GetBeltPrefab(centralPoints[i].direction), 
                    centralPoints[i].transform.position, 
                    Quaternion.identity, 
                    centralPoints[i].transform);
                if (i >= selectedPointIndex)
                {
                    belt.FlipDirection();
                } 
            }
            
            // set to end
            if (i == selectedPointIndex)
            {
                // Example with 4 points and selected index 1: point 0 feeds point 1, point 1 feeds
                // the exit, point 2 feeds point 1 and point 3 feeds point 2.
                centralPoints[i].machine.Destination = exit;
            }
            else if (i > selectedPointIndex)
            {
                centralPoints[i].machine.Destination = centralPoints[i - 1].machine;
            }
            else
            {
                centralPoints[i].machine.Destination = centralPoints[i + 1].machine;
            }
        }
        
        // create ingredient production lines in a random order
        CheckForListPruning();
        
        // The pruning just above must come after the wiring loop, because selectedPointIndex and
        // the i ± 1 neighbours are positions in the unpruned list.
        List<FactoryItem> ingredientCopy = Ingredients.ToList();
        int current = 0;
        // With min = max = 5, target is 5, and the loop below places at most 4 spawners.
        int target = UnityEngine.Random.Range(minIngredients, maxIngredients + 1);
        // Also stops early once every connection is used or every ingredient entry is placed.
        while (centralPoints.Count > 0 && ingredientCopy.Count > 0 && current < (target - 1))
        {
            // lock onto ingredient, machine
            FactoryCentralPoint machine = centralPoints[UnityEngine.Random.Range(0, centralPoints.Count)];
            FactoryConnection connection = machine.connections[UnityEngine.Random.Range(0, machine.connections.Count)];
            FactoryItem ingredient = ingredientCopy[UnityEngine.Random.Range(0, ingredientCopy.Count)];
            
            // spawn ingredient spawner
            var spawner = Instantiate(spawnerPrefab, connection.transform.position, Quaternion.identity,
                connection.transform);
            
            // add connector belt
            Instantiate(GetBeltPrefab(connection.direction), 
                connection.transform.position, Quaternion.identity, connection.transform);
            
            spawner.Destination = machine.machine;
            spawner.ItemToSpawn = ingredient;

            // adjust combinations if needed.
            FactoryItemCombiner followUp = spawner.Destination as FactoryItemCombiner;
            // Walks from the spawner's machine toward the exit until a Destination is not a
            // FactoryItemCombiner. Each combiner on the way accumulates the ingredient's types.
            while (followUp != null)
            {
                FactoryItemCombiner nextOriginator = followUp;
                nextOriginator.AddAsItemsNeeded(ingredient.ItemTypes);
                // The output is re-chosen after every addition, so it reflects all ingredients
                // placed upstream so far.
                nextOriginator.SetOutputItem(GetComboPrefab(nextOriginator.ItemsNeeded));
                // find next follow up
                followUp = nextOriginator.Destination as FactoryItemCombiner;
            }

            // Removing the connection keeps it from being reused. Removing the ingredient takes
            // out one matching entry, so each list entry is placed at most once.
            machine.connections.Remove(connection);
            ingredientCopy.Remove(ingredient);
            current++;
            
            CheckForListPruning();
        }

        // Overwrites whatever combo output the loop set on the machine that feeds the exit.
        var toProduceAtTheEnd = possibleFinalItems[UnityEngine.Random.Range(0, possibleFinalItems.Count)];
        initialPoint.machine.SetOutputItem(toProduceAtTheEnd);
    }

    /// <summary>
    /// Rebuilds the list without points that have no free connections, so the random picks in Start
    /// never land on an empty list.
    /// </summary>
    private void CheckForListPruning()
    {
        centralPoints = centralPoints.Where(t => t.connections.Count > 0).ToList();
    }
    
    ConveyorBelt GetBeltPrefab(Direction dir)
    {
        // Indexed by the enum's numeric value, so beltPrefabs must be ordered to match Direction.
        return beltPrefabs[(int) dir];
    }
    
    private FactoryItem GetComboPrefab(List<FactoryItemType> itemsNeeded)
    {
        // Example: needed [A, B] matches a combo with types [B, A], and also one with [A, A],
        // since CheckMatch only tests containment.
        FactoryItem prefab = comboIngredients.FirstOrDefault(t => t.ItemTypes.Count == itemsNeeded.Count && 
                                                                  CheckMatch(t, itemsNeeded));
        if (prefab == null)
        {
            // The fallback does not compare counts, so any ingredient whose types all appear in
            // itemsNeeded qualifies. If nothing matches, the result is null.
            prefab = Ingredients.FirstOrDefault(t => CheckMatch(t, itemsNeeded));
        }
        return prefab;
    }

    bool CheckMatch(FactoryItem comboIngredient, List<FactoryItemType> itemsNeeded)
    {
        // Containment only: an item with empty ItemTypes matches any list.
        foreach (var itemType in comboIngredient.ItemTypes)
        {
            if (!itemsNeeded.Contains(itemType))
            {
                return false;
            }
        }
        return true;
    }

    public void StopMachine()
    {
        // Includes components on this object and on inactive-excluded children created by Start.
        foreach (var item in GetComponentsInChildren<IMachineStoppableComponent>())
        {
            item.Stop();
        }
    }
}
