/*
 * When the SearchableContainer on this object raises WasFilled, this component raises the dynamic
 * objective's target once if the container holds any prefabs. It then unsubscribes and removes
 * itself.
 */
using UnityEngine;

public class DynamicCarMarker : MonoBehaviour
{
	private SearchableContainer container;

	[SerializeField] private float delay;
	[SerializeField] private AbstractObjectiveDefinition targetObjective;

	private SurvivorTruck truck;

	private void OnEnable()
	{
		container = GetComponent<SearchableContainer>();
		if (container != null)
			container.WasFilled += OnWasFilled;
	}

	private void OnWasFilled()
	{
		if (container != null)
			if (container.ContainedPrefabs.Length > 0)
			   GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MissionBasedObjectiveSysten>().IncreaseTargetForDynamicObjective(targetObjective);

		container.WasFilled -= OnWasFilled;
		// Only this component is destroyed, not the GameObject, so it fires at most once.
		Destroy(this);
	}

	private void OnDestroy()
	{
		if (container != null)
			container.WasFilled -= OnWasFilled;
	}
}
