/*
 * Spawns a prefab under the parent character when its level changes, provided the component is
 * active and a wave is running.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class GivePrefabOnLevelup : MonoBehaviour
{
    [SerializeField]
    private bool isActive;

    public bool IsActive
    {
        get => isActive;
        set => isActive = value;
    }

    [SerializeField]
    GameObject prefab;

    CharacterBehaviour myChar;
    private RAGameManager gameManager;
    private GameObject currentPrefab;

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        myChar = GetComponentInParent<CharacterBehaviour>();
        // Start needs a CharacterBehaviour on this object or a parent, with Character and Stats
        // already set up.
        myChar.Character.Stats.OnLevelChanged += OnLevelUp;
    }

    private void OnDestroy()
    {
        if (myChar != null && myChar.Character != null && myChar.Character.Stats != null)
        {
            myChar.Character.Stats.OnLevelChanged -= OnLevelUp;
        }
    }

    private void OnLevelUp(int level)
    {
        // currentPrefab compares equal to null once Unity destroys the instance, so at most one
        // spawned copy exists at a time and another is allowed after it is gone.
        if (!IsActive || !gameManager.WaveInfo.IsWaveRunning || currentPrefab != null) 
            return;
        currentPrefab = Instantiate(prefab, myChar.transform);
    }
}
