/*
 * Raises the max health of the character on this object by healthToIncrease each time the game
 * manager raises WaveWonBegin; SetAmount changes the amount used from the next wave won onward.
 */
using UnityEngine;
using TMPro;

public class IncreaseMaxHealthOnWaveWon : MonoBehaviour
{
    [SerializeField]
    private int healthToIncrease;

    private RAGameManager gameManager;
    private CharacterBehaviour character;

    public int HealthToIncrease => healthToIncrease;

    public void SetAmount(int amount)
    {
        healthToIncrease = amount;
    }

    void Start()
    {
        character = GetComponent<CharacterBehaviour>();
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWonBegin += WaveWon;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveWonBegin -= WaveWon;
        }
    }

    private void WaveWon(int wave)
    {
        // Zero or negative amounts do nothing, so max health is never lowered here.
        if (healthToIncrease <= 0)
        {
            return;
        }
        character.Character.Stats.IncreaseMaxHealth(healthToIncrease);
    }
}
