/*
 * After a delay, this house counts toward one dynamic objective. That is the survivor objective
 * when its feedback uses a help banner. Otherwise it is the house objective, unless the composite
 * prefab contains a special building.
 */
using DG.Tweening;
using MapGeneration;
using UnityEngine;

public class HouseObjectiveMarker : MonoBehaviour
{
	[SerializeField] private AbstractObjectiveDefinition houseObjective;
	[SerializeField] private AbstractObjectiveDefinition survivorObjective;
	[SerializeField] private float delay;

	private void OnEnable()
	{
		// A new delayed call is scheduled on every enable, so re-enabling raises a target again.
		DOVirtual.DelayedCall(delay, () =>
		{
			CompositePrefab compositePrefab = transform.GetComponentInParent<CompositePrefab>();
			LootableHouseFeedback feedback = compositePrefab.GetComponentInChildren<LootableHouseFeedback>();

			MissionBasedObjectiveSysten OST = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MissionBasedObjectiveSysten>();

			if (feedback.UseHelpBanner)
			{
				OST.IncreaseTargetForDynamicObjective(survivorObjective);
				return;
			}

			// Passing true also finds inactive special buildings.
			if (compositePrefab.GetComponentInChildren<SpecialBuilding>(true) != null)
				return;

			OST.IncreaseTargetForDynamicObjective(houseObjective);
		});
	}
}
