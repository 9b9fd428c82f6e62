/*
 * On Start, enlarges the sibling SpawnZombiesUntilDestruction's progressive enemy count by the
 * MoreBurgerBosses factor, which is 0 while that modifier is inactive.
 */
using UnityEngine;

public class AdjustSpawnZombiesUntilDestruction : MonoBehaviour
{
    private SpawnZombiesUntilDestruction spawnZombiesUntilDestruction;

    private float numberModifierFactor;

    [SerializeField]
    MoreBurgerBosses moreburgerBosses;

    private void Start()
    {
        numberModifierFactor = moreburgerBosses.Modifier;
        spawnZombiesUntilDestruction = GetComponent<SpawnZombiesUntilDestruction>();
        // For example, 10 enemies with factor 0.5 adds RoundToInt(5) = 5, giving 15.
        spawnZombiesUntilDestruction.ProgressiveNumberOfEnemies += Mathf.RoundToInt(numberModifierFactor * spawnZombiesUntilDestruction.ProgressiveNumberOfEnemies);
    }
}
