using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public sealed class AttachableParticleSystem : MonoBehaviour
{
  [SerializeField] private VariableSound soundOnAttach;
  [SerializeField] private float lifetime;
  private float timeAlive = 0;

  private Transform target = null;
 
  /// <summary>
  /// Make sure the object will only exists for allowed amount of time
  /// </summary>
  public void FollowTransform(Transform _target)
  {
    target = _target;

    // A null target sets no follow, so the object is never destroyed by this script.
    if (target == null) return;

    //Play sound
    GameObjectSingleton<SoundSpawner>.Instance.PlaySound(soundOnAttach, target.position);

    StartCoroutine(Follow());
  }

  IEnumerator Follow()
  {
    // A lifetime of -1 follows until the target is gone.
    while (timeAlive < lifetime || lifetime == -1)
    {
      //Test for nulls
      if (target == null || target.Equals(null))
      {
        break;
      }
      transform.position = target.position;
      timeAlive += Time.deltaTime;
      yield return null;
    }
    Destroy(gameObject);
  }
}
