/*
 * A skill asset that, when enabled, spawns the configured prefab as a child of the character;
 * UpdateValues does nothing.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "RA/Skills/GenericGivePrefab")]
public class GenericGivePrefabSkill : AbstractCharacterSkill
{
    [SerializeField] private GameObject prefab;

    public override void EnableSkill(CharacterBehaviour character)
    {
        Instantiate(prefab, character.transform);
    }

    public override void UpdateValues(CharacterBehaviour character)
    {

    }
}
