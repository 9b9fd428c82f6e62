/*
 * Singleton list of registered ICharacterTargets, scanned by wide character target searches.
 */
using UnityEngine;

public class CharacterTargetRegistry : TypeRegistry<ICharacterTarget, CharacterTargetRegistry>
{
}
