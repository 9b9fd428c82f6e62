using UnityEngine;

/// <summary>
/// A prefab nested into a tile or building; a positive height override replaces the height of
/// the building controller above it.
/// </summary>
public class EditorNestedPrefab : MonoBehaviour
{
    [SerializeField] private float buildingHeightOverride;

    public float BuildingHeightOverride => buildingHeightOverride;
}
