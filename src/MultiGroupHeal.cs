/*
 * Spawns one group heal through spawner at the position of every CharacterBehaviour found in the
 * scene.
 */
using UnityEngine;

public class MultiGroupHeal : MonoBehaviour
{
    [SerializeField]
    private AtPositionSpawner spawner;

    public void SpawnGroupHealOnCharacters()
    {
        foreach(CharacterBehaviour c in FindObjectsOfType<CharacterBehaviour>())
        {
            spawner.SpawnAtPosition(c.Position);
        }
    }
}
