/*
 * Puts one infection prefab on the lowest-health character within a 2-unit circle around the
 * position that does not already carry an Infection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Give one character an Infection that heals him (and maybe other characters).
/// </summary>
public class HealInfecter : MonoBehaviour
{
    [SerializeField] private GameObject infectionPrefab;

    public void GiveInfection(Vector3 pos)
    {
        // For example, with characters at 30 and 50 health where the one at 30 is already
        // infected, the one at 50 is chosen; with none left, nothing spawns.
        var weakest = weakestCharacterQuery(pos)
            .Where(t => t.GetComponentInChildren<Infection>() == null)
            .OrderBy(c => c.Character.Stats.CurrentHealth)
            .FirstOrDefault();

        if (weakest == null)
        {
            return;
        }

        Instantiate(infectionPrefab, weakest.transform);
    }

    private IEnumerable<CharacterBehaviour> weakestCharacterQuery(Vector3 pos)
    {
        // A circle cast with zero direction acts as an overlap test at pos. Colliders without a
        // CharacterBehaviour are dropped, and a character with several colliders can appear more
        // than once.
        return Physics2D.CircleCastAll(pos, 2, Vector2.zero)
            .Select(h => h.collider)
            .Select(c => c.GetComponent<CharacterBehaviour>())
            .Where(c => c != null);
    }
}
