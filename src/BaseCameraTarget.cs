/*
 * On Awake, runs the lookup call for its own type and discards the result.
 */
using UnityEngine;

public class BaseCameraTarget : MonoBehaviour
{
  void Awake()
  {
    GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseCameraTarget>();
  }
}
