using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Gives only one character the given prefab.
/// Character choice is done by finding the lowest health character at a position in the radius of 2m. (Useable for Healing)
/// </summary>
public class GiveOneCharacterMyPrefab : MonoBehaviour, IPositionValidator
{
    [SerializeField] private GameObject prefab;

    public bool ValidPosition(Vector3 pos)
    {
        // The position counts only if there is at least one wounded character within 2 units.
        return weakestCharacterQuery(pos)
            .Any(c => c.Character.Stats.CurrentHealth < c.Character.Stats.MaxHealth);
    }

    public void GivePrefabAtPosition(Vector3 pos)
    {
        // Picks the lowest current health in the circle, e.g. 30 before 80; with no one in range,
        // nothing is spawned.
        var weakest = weakestCharacterQuery(pos)
            .OrderBy(c => c.Character.Stats.CurrentHealth)
            .FirstOrDefault();

        if (weakest == null)
        {
            return;
        }

        Instantiate(prefab, weakest.transform);
    }

    private IEnumerable<CharacterBehaviour> weakestCharacterQuery(Vector3 pos)
    {
        return Physics2D.CircleCastAll(pos, 2, Vector2.zero)
            .Select(h => h.collider)
            .Select(c => c.GetComponent<CharacterBehaviour>())
            .Where(c => c != null);
    }
}
