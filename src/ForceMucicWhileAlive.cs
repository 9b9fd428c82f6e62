/*
 * Registers this object as a boss with the music manager while it is enabled, and removes the
 * registration on disable or once its enemy is completely damaged.
 */
using UnityEngine;

public class ForceMucicWhileAlive : MonoBehaviour
{
    MusicManager musicManager;
    IEnemy stupidEnemy;

    bool registered;

    private void OnEnable()
    {
        stupidEnemy = GetComponent<IEnemy>();
        musicManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MusicManager>();
        musicManager.RegisterBoss(this);
        registered = true;
    }

    private void OnDisable()
    {
        Remove();
    }

    private void Update()
    {
        if (stupidEnemy.IsCompletelyDamaged)
        {
            Remove();
        }
    }

    void Remove()
    {
        // The flag makes removal run only once, even though Update keeps calling it after death.
        if (!registered) return;
        if (musicManager != null)
        {
            musicManager.UnregisterBoss(this);
        }
        registered = false;
    }
}
