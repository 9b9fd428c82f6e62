/*
 * After each successful heal by the referenced healer, rolls a chance in percent to drop a medikit
 * near the healed survivor. A drop picks a random point within radius and snaps it to the closest
 * pathfinding position. It sends the plane over that point and shows item feedback. Half a second
 * later it instantiates the container, holding a new UtilityInstance of MediItem. The heal event
 * is subscribed only while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class MediKitSpawner : MonoBehaviour
{
    [SerializeField] [Header("Medikit")] private GameObject ContainerPrefab;

    [SerializeField] private SurvivorHealer healer;
    [SerializeField] private UtilityItem mediItem;
    [SerializeField] [Header("Placement")] private float chance;
    [SerializeField] private PlaneMover planeMover;
    [SerializeField] private float radius;
    [Header("Feedback")]
    [SerializeField] private BaseItemDefinition itemRef;
    [SerializeField] private float feedbackShowTime;

    public float Chance
    {
        get => chance;
        set => chance = value;
    }

    public UtilityItem MediItem
    {
        get => mediItem;
        set => mediItem = value;
    }
    private ItemFeedbackManager ItemFeedbackManager;
    private void OnEnable()
    {
        healer.OnSuccessfulHeal += OnSuccessfulHeal;
    }

    private void OnDisable()
    {
        if (healer != null) healer.OnSuccessfulHeal -= OnSuccessfulHeal;
    }

    private void OnSuccessfulHeal(Vector3 survivorPosition)
    {
        SpawnContainer(survivorPosition);
    }

    public void SpawnContainer(Vector3 positionToSpawn)
    {
        // The roll is an int from 0 to 99, so a chance of 25 drops on 25 of the 100 values; 100 or
        // more always drops, and 0 or less never does.
        var rChance = Random.Range(0, 100);
        if (rChance >= chance)
        {
            return;
        }
        
        // The random offset lies in the XY plane, and z is dropped to 0 by the Vector2 cast.
        var aPos = (Vector3) ((Vector2) positionToSpawn + Random.insideUnitCircle * radius);
        var endPos = PathfindingHelper.ClosestPosition(aPos);
        planeMover.FlyOver(endPos);
        DisplayFeedback();
        StartCoroutine(delayContainerDrop(endPos));
    }

    private IEnumerator delayContainerDrop(Vector3 positionToSpawn)
    {
        // The drop comes half a second after the plane starts; disabling this object stops the
        // coroutine, so no container is dropped.
        yield return new WaitForSeconds(0.5f);
        // The position is snapped again before the container is placed.
        Instantiate(ContainerPrefab, PathfindingHelper.ClosestPosition(positionToSpawn), Quaternion.identity)
            .GetComponent<ItemContainer>().SetupItemContainer(MediKitBuilder.BuildMediItem(MediItem));
    }

    private void DisplayFeedback()
    {
        if (ItemFeedbackManager == null)
        {
            ItemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
        }

        ItemFeedbackManager.PlaceBarFeedback(itemRef.Icon, feedbackShowTime);
    }
}
