/*
 * Tags a house with a character skin, a survivor-house flag and a list of forced prefabs for
 * tutorial use.
 */
using UnityEngine;

public class TutorialHouseSpawnMarker : MonoBehaviour
{
    [SerializeField] private CharacterSkinDefinition characterSkin;
    [SerializeField] private bool treatAsSurvivorHouse;
    [SerializeField] private GameObject[] forcedPrefabs;

    public bool TreatAsSurvivorHouse => treatAsSurvivorHouse;
    public CharacterSkinDefinition CharacterSkin => characterSkin;
    public GameObject[] ForcedPrefabs => forcedPrefabs;

    /// <summary>
    /// Looks only at the first marker under houseParent, including houseParent itself. With
    /// survivorHouse false any marker counts; with true the marker must be flagged as a survivor
    /// house.
    /// </summary>
    public static bool ContainsMarker(Transform houseParent, bool survivorHouse)
    {
        var marker = houseParent.GetComponentInChildren<TutorialHouseSpawnMarker>();
        if (marker == null)
        {
            return false;
        }

        return !survivorHouse || marker.treatAsSurvivorHouse;
    }
}
