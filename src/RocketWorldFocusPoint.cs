/*
 * Fires the "loop" trigger on its animator when SetEngineLoop is called; on Awake it queries the
 * singleton lookup for this type.
 */
using UnityEngine;

public class RocketWorldFocusPoint : MonoBehaviour
{
    [SerializeField] private Animator animator;

    private void Awake()
    {
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<RocketWorldFocusPoint>();
    }
    
    public void SetEngineLoop()
    {
        animator.SetTrigger("loop");
    }
}
