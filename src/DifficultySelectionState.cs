/*
 * Singleton holding the chosen Difficulty. It starts with the inspector value and changes only
 * through ChangeDifficulty, which stores any value, null included.
 */
using UnityEngine;

public class DifficultySelectionState : GameObjectSingleton<DifficultySelectionState>
{
    [SerializeField]
    private Difficulty currentDifficulty;

    public Difficulty CurrentDifficulty => currentDifficulty;
    public void ChangeDifficulty(Difficulty difficulty) => currentDifficulty = difficulty;
}
