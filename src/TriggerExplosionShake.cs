/*
 * Sends this object's position to the explosion shake manager, once in Start when onStart is set
 * and again on every TriggerShake call. Nothing happens if no manager was found.
 */
using UnityEngine;

public class TriggerExplosionShake : MonoBehaviour
{
    [SerializeField] bool onStart = true;

    private ExplosionShakeManager manager;

    void Start()
    {
        manager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ExplosionShakeManager>();
        if (onStart) TriggerShake();
    }

    public void TriggerShake()
    {
        if (manager != null)
            manager.RecieveExplosion(transform.position);
    }
}
