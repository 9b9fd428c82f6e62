/*
 * Marks a crate spawn location with a priority flag, removed whole when unplayable.
 */
using UnityEngine;

public class CrateSpawnPoint : MonoBehaviour, IPlayableMapRequired {
    [SerializeField] private bool priority;
    public bool Priority => priority;
    public bool DestroyWholeGameObjectWhenNotPlayable => true;
}
