using System;
using UnityEngine;

/// <summary>
/// A car or other container on the map that survivors search; SearchableContainerManager decides
/// what it holds and raises WasFilled when it has.
/// </summary>
public class SearchableContainer : ProgressLootable
{
    [SerializeField] private SpriteRenderer containerRenderer;
    [SerializeField] private Sprite searchedSprite;

    public event Action WasFilled;

    public bool IsFilled { get; private set; }

    public void Fill(GameObject[] prefabs)
    {
        ContainedPrefabs = prefabs ?? new GameObject[0];
        IsFilled = true;
        WasFilled?.Invoke();
    }

    protected override void onFinishedLooting()
    {
        if (containerRenderer != null && searchedSprite != null)
        {
            containerRenderer.sprite = searchedSprite;
        }
    }

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        assignLooter(character);
    }
}
