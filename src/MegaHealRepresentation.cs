/*
 * Plays the heal sound and shows the megaHeal object for the given number of seconds.
 */
using System.Collections;
using UnityEngine;

public class MegaHealRepresentation : MonoBehaviour
{
    [SerializeField] private VariableSound healSound;
    [SerializeField] private GameObject megaHeal;

    public void EnableHeal(float duration)
    {
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(healSound);
        megaHeal.SetActive(true);
        // Every call starts its own timer, so an earlier call can hide the effect early;
        // EnableHeal(5) followed by EnableHeal(5) three seconds later hides it at five seconds.
        StartCoroutine(delayDisableHealEffect(duration));
    }

    private IEnumerator delayDisableHealEffect(float duration)
    {
        yield return new WaitForSeconds(duration);

        megaHeal.SetActive(false);
    }
}
