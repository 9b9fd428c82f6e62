/*
 * Builds a Character from the serialized skin and fixed stats in Awake and assigns it to the
 * CharacterBehaviour on the same object, so the character is set before this object's Start.
 */
using UnityEngine;

public class CustomCharacterInitializer : MonoBehaviour {

	private Character character;
	private CharacterBehaviour characterBehaviour;
	private CharacterStats characterStats;
	private CharacterRepresentation representation;
	[SerializeField] private CharacterSkinDefinition skin;

	void Awake () {
		representation = new CharacterRepresentation(skin);
		characterStats = new CharacterStats(1000000, 100, 100, 100, 100);
		character = new Character(characterStats, representation);
		characterBehaviour = GetComponent<CharacterBehaviour>();
		characterBehaviour.AssignCharacter(character);
	}
}
