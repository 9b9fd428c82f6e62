/*
 * Heals every living survivor in the team by HealAmountPerSecond once per second, from a call to
 * Heal until a call to Stop. While active it plays a sound and shows the megaHeal object. Start
 * calls Heal on its own when autoStart is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MegaHealer : MonoBehaviour
{
    [SerializeField]
    private int healAmountPerSecond;

    [SerializeField]
    private bool autoStart;

    /// <summary>
    /// Loop flag for healRoutine; Stop clears it so the loop ends.
    /// </summary>
    private bool healEnabled;

    [SerializeField]
    private VariableSound healSound;

    [SerializeField]
    private GameObject megaHeal;

    public int HealAmountPerSecond { get => healAmountPerSecond; set => healAmountPerSecond = value; }

    // Start is called before the first frame update
    void Start()
    {
        if (autoStart)
        {
            Heal();
        }
    }

    private IEnumerator healRoutine()
    {
        WaitForSeconds wait = new WaitForSeconds(1f);

        // The first heal lands right away because the wait comes after each pass, e.g. 10 per
        // second gives 10 at the start and 20 after one second.
        while (healEnabled)
        {
            foreach (CharacterBehaviour character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
            {
                character.Character.Stats.Heal(HealAmountPerSecond);
            }

            yield return wait;
        }

    }

    public void Heal()
    {
        healEnabled = true;
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(healSound);
        megaHeal.SetActive(true);
        StartCoroutine(healRoutine());
    }

    public void Stop()
    {
        healEnabled = false;
        // StopAllCoroutines ends the loop at once instead of waiting for the next flag check.
        StopAllCoroutines();
        megaHeal.SetActive(false);
    }


}
