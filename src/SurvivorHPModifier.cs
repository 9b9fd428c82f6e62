/*
 * Applies damage of a given amount to every character in the scene at a fixed interval until
 * stopped.
 */
using System.Collections;
using UnityEngine;

public class SurvivorHPModifier : MonoBehaviour
{
    CharacterBehaviour[] characters;

    bool isActive;

    public void StartHPModification(int amount, float intervall)
    {
        // The character list is taken once at start, so characters spawned later are not affected;
        // completely damaged ones are skipped.
        characters = FindObjectsOfType<CharacterBehaviour>();
        StartCoroutine(modifiyHPOverTime(amount, intervall));
    }

    IEnumerator modifiyHPOverTime(int amount, float intervall)
    {
        isActive = true;

        while (isActive)
        {
            foreach (var c in characters)
            {
                if (c.IsCompletelyDamaged == false)
                    c.Character.Stats.ApplyDamage(amount, null);
            }

            yield return new WaitForSeconds(intervall);
        }
    }

    public void StopHPModification()
    {
        this.StopAllCoroutines();
        isActive = false;
    }
}
