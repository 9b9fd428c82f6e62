/*
 * Shows one grave per dead character at the base, up to the number of grave objects. One frame
 * after Start, it hides every grave and places the already dead characters' graves instantly.
 * After that, each truck arrival and each food distribution recount the dead and tween in graves
 * for the new ones. gravesPlaced is the shared cursor into graves, so graves appear in array
 * order.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BaseCemetery : MonoBehaviour
{
  [SerializeField] private Sprite[] graveSprites;
  [SerializeField] private GameObject[] graves;

  [SerializeField] private float tweenDelay;
  [SerializeField] private float tweenDuration;
  [SerializeField] private Ease tweenEase;

  private int gravesPlaced;

  private SurvivorTruck survivorTruck;
  private FoodResourceEffect foodEffect;

  void Start()
  {
    survivorTruck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
    survivorTruck.OnArrivedAtBase += OnArrivedAtBase;

    foodEffect = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<FoodResourceEffect>();
    foodEffect.OnFoodDistributed += CheckAfterFoodDistributed;

    // Grave setup runs one frame after Start rather than within it.
    StartCoroutine(delayedInitialize());
  }
  
      private IEnumerator delayedInitialize()
    {
        yield return null; // wait one frame
        HideAllGraves();
        SetupInitialGraves();
    }


  private void OnDestroy() 
  {
    if (survivorTruck != null)
      survivorTruck.OnArrivedAtBase -= OnArrivedAtBase;
    if (foodEffect != null)
      foodEffect.OnFoodDistributed -= CheckAfterFoodDistributed;
  }

  void HideAllGraves()
  {
    foreach (var grave in graves)
    {
      SetGrave(grave, 0, false, true);
    }
  }

  void SetupInitialGraves()
  {
    var deadChars = RunStateFactory.Instance.Characters.Where(t => t.Stats.IsDead).ToArray();
    // force skips the scale tween, so graves from earlier deaths appear at full size immediately.
    SetGravesTrue(deadChars.Length, true);
  }

  void OnArrivedAtBase()
  {
    // Subtracts the graves already placed from the dead count: 5 dead with 3 graves placed adds 2.
    // A count of zero or less adds nothing.
    var charactersToBury = RunStateFactory.Instance.Characters.Where(t => t.Stats.IsDead).ToArray().Length - gravesPlaced;

    if (charactersToBury > 0) SetGravesTrue(charactersToBury);
  }

  void SetGravesTrue(int amount = 1, bool force = false)
  {
    if (amount == 0) return;
    for (int i = 0; i < amount; i++)
    {
      // Stops once every grave object is in use, so deaths beyond graves.Length get no grave.
      if (gravesPlaced >= graves.Length) return;

      SetGrave(graves[gravesPlaced], gravesPlaced, true, force);

      gravesPlaced++;
    }
  }

  void SetGrave(GameObject grave, int index, bool activeState, bool force = false)
  {
    if (force) 
    {
      //Force a value
      grave.transform.localScale = activeState ? Vector3.one : Vector3.zero;
    }
    else
    {
      //Tween
      var goalScale = activeState ? Vector3.one : Vector3.zero;
      // The tween waits tweenDelay seconds before scaling over tweenDuration.
      grave.transform.DOScale(goalScale, tweenDuration).SetEase(tweenEase).SetDelay(tweenDelay);
    }

    if (activeState)
    {
      // The seed combines the run seed with the grave index, so the sprite chosen for a grave
      // depends on that pair rather than on the order of calls.
      var rand = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + index);
      grave.GetComponent<SpriteRenderer>().sprite = graveSprites[rand.Next(0, graveSprites.Length)];
    }
    grave.SetActive(activeState);
  }

  void CheckAfterFoodDistributed(bool characterDied)
  {
    // The death flag is ignored; the arrival recount is reused, so starvation deaths also get
    // graves.
    OnArrivedAtBase();
  }

}
