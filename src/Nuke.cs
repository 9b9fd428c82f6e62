/*
 * Runs a screen-wide nuke as soon as it starts: an optional warning sound, a short delay, then
 * animation, explosion sound, camera shake and 400 critical damage to every enemy listed by
 * KillObserver, spread over frames. The object removes itself 5 seconds after the hits.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Nuke : MonoBehaviour, IDamageDealer
{
    [SerializeField]
    private VariableSound ExplosionSound;

    [SerializeField]
    private Animator nukeAnimator;

    [SerializeField]
    private bool skipSound;

    public bool SkipSound { get => skipSound; set => skipSound = value; }

    [SerializeField]
    private ZombieType[] typesToKill;

    private ProCamera2DShake shakeCam;

    [SerializeField]
    private VariableSound warningSound;

    /// <summary>
    /// Only changes the path taken if called before Start, where SkipSound is read.
    /// </summary>
    public void SetSkipSound(bool skip)
    {
        SkipSound = skip;
    }

    // Start is called before the first frame update
    void Start()
    {
        shakeCam = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ProCamera2DShake>();

        if (!SkipSound)
        {
            ActivateNuke();
        }
        else
        {
            // Do an immediate Nuke after a small delay
            ActivateNukeWithoutWarning();
        }
    }

    public void ActivateNuke()
    {
        StartCoroutine(playWarningSound());
    }

    public void ActivateNukeWithoutWarning()
    {
        StartCoroutine(delayExplosion());
    }

    IEnumerator playWarningSound()
    {
        // i runs from 0 to 3, so the warning plays four times, each wait lasting the clip's
        // length.
        for (int i = 0; i <= 3; i++)
        {
            AudioSource source;
            source = GameObjectSingleton<SoundSpawner>.Instance.PlaySound(warningSound);

            yield return new WaitForSeconds(source.clip.length);
        }

        StartCoroutine(delayExplosion());
    }

    IEnumerator delayExplosion()
    {
        float waitTime;
        // Skipping the warning also shortens the delay to 0.5 s instead of 1 s.
        if (SkipSound)
        {
            waitTime = 0.5f;
        }
        else
        {
            waitTime = 1f;
        }


        yield return new WaitForSeconds(waitTime);


        nukeAnimator.SetTrigger("Nuke");

        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(ExplosionSound);

        shakeCam.Shake("LargeExplosion");

        // The enemy list is read once, at explosion time.
        StupidEnemy[] stupidEnemies = GameObjectSingleton<KillObserver>.Instance.AllStupidEnemies;

        foreach (StupidEnemy enemy in stupidEnemies)
        {
            // Yielding before each hit spreads the damage to one enemy per frame, so 50 enemies
            // take about 50 frames.
            yield return null;
            // An enemy may have been destroyed in the frames since the list was read, so destroyed
            // entries are skipped.
            if (enemy != null)
            {
                enemy.DealDamage(new Damage { damage = 400, isCrit=true, dealer=this});
            }

        }

        Destroy(gameObject, 5);

    }
}
