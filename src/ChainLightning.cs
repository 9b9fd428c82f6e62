/*
 * Launches a lightning storm from up to numberOfLightnings damageables registered with the kill
 * observer, taken in random order. Each usable target gets a strike, staggered 0.1 seconds apart
 * through delayed coroutines. When fewer targets were sampled, the remaining strikes land at
 * random offsets around the first alive survivor in the team, continuing the stagger by strike
 * number.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ChainLightning : MonoBehaviour
{
    [SerializeField] private int damage;
    [SerializeField] private GameObject effect;
    private StupidEnemy[] enemies;
    [SerializeField] private GameObject lightningStrike;
    [SerializeField] private int numberOfLightnings;
    private KillObserver killObserver;

    private void Awake()
    {
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
    }

    public int Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    public int NumberOfLightnings
    {
        get { return numberOfLightnings; }
        set { numberOfLightnings = value; }
    }

    public void LaunchLightningStorm()
    {
        // Sorting by a random key shuffles the registered damageables, and Take keeps at most
        // numberOfLightnings of them.
        var sampled = killObserver.RegistereDamagables.OrderBy(z => Random.Range(0, 100)).Take(numberOfLightnings).ToList();

        int index = 0;
        
        for (int i = 0; i < sampled.Count; i++)
        {
            MonoBehaviour mb = sampled[i] as MonoBehaviour;
            // Entries that are not MonoBehaviours are skipped without advancing index, so the
            // delays of the strikes that do fire stay 0.1 seconds apart.
            if (mb == null)
                continue;
            
            Transform laser = mb.transform;
            StartCoroutine(delayedInstantiate(laser.position, index * 0.1f));
            
            index++;
        }

        // Skipped entries still count here, so no fallback strikes are added for them.
        if (sampled.Count >= numberOfLightnings)
            return;

        if (GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Length == 0)
            return;

        CharacterBehaviour character = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam[0];

        // Fallback delays use the strike number itself; with 5 lightnings and 2 sampled targets,
        // strikes 2, 3 and 4 fire at 0.2, 0.3 and 0.4 seconds.
        for (int i = sampled.Count; i < numberOfLightnings; i++)
        {
            StartCoroutine(delayedInstantiate(character.Position + RandomExtension.RandomPointOnUnitCircle(10f), i * 0.1f));
        }
    }



    private IEnumerator delayedInstantiate(Vector3 target, float delay)
    {
        yield return  new WaitForSeconds(delay);

        Instantiate(lightningStrike,
                    target,
                    Quaternion.identity);
    }
}
