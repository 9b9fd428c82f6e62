/*
 * When the survivor truck reaches base, shows health-increase icons over the alive team survivors
 * one at a time. OnEnable subscribes to the truck's arrival event, and the handler copies the
 * alive survivors and schedules ShowRandomFeedback. Each ShowRandomFeedback call picks a random
 * survivor, removes it and reschedules itself until the list is empty.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BurgerItemFeedback : MonoBehaviour
{
    [SerializeField]
    private float initialDelay;

    [SerializeField]
    private float initialDelayPerSurvivor;

    [SerializeField]
    private float delayBetweenFeedbacks;
    
    [SerializeField]
    private BaseItemDefinition itemRef;
    [SerializeField] 
    private float feedbackShowTime;
    
    
    private SurvivorTruck truck;
    private SurvivorManager survivorManager;
    private ItemFeedbackManager itemFeedbackManager;
    private List<CharacterBehaviour> cachedSurvivors;

    void OnEnable() {
        survivorManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorManager>();
        truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        truck.OnArrivedAtBase += OnArrivedAtBase;
    }

    void OnDisable() {
        if (truck != null) {
            truck.OnArrivedAtBase -= OnArrivedAtBase;
        }
    }
    
    private void OnArrivedAtBase() {
        itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
        // Copied so that removing survivors during the feedback sequence leaves the manager's list
        // untouched.
        cachedSurvivors = new List<CharacterBehaviour>(survivorManager.AliveSurvivorsInTeam);
        if (cachedSurvivors == null) {
            return;
        }
        if (cachedSurvivors.Count == 0) {
            return;
        }
        // The first icon waits longer when there are more survivors: initialDelay 1,
        // initialDelayPerSurvivor 0.5 and 4 survivors give 3 seconds.
        DOVirtual.DelayedCall(initialDelay + initialDelayPerSurvivor * cachedSurvivors.Count, ShowRandomFeedback);
        
    }

    private void ShowRandomFeedback() {
        if (cachedSurvivors.Count == 0) {
            return;
        }
        var survivorA = cachedSurvivors[UnityEngine.Random.Range(0, cachedSurvivors.Count)];
        cachedSurvivors.Remove(survivorA);
        var healthItem = survivorA.GetComponent<IncreaseMaxHealthOnWaveWon>();
        // A survivor without a positive health bonus is skipped by recursing at once. Each call
        // removes one entry, so the recursion ends when the list is empty.
        if (healthItem == null) {
            ShowRandomFeedback();
            return;
        }
        if (healthItem.HealthToIncrease <= 0) {
            ShowRandomFeedback();
            return;
        }
            
        var icon = itemFeedbackManager.PlaceWorldFeedbackOnCharacterCenter(itemRef.Icon, feedbackShowTime, survivorA.transform);
        icon.SetTextFieldActive(true);
        icon.SetText(string.Format( Loca.Get("additional_number"), healthItem.HealthToIncrease));

        DOVirtual.DelayedCall(delayBetweenFeedbacks, ShowRandomFeedback);
    }
}
