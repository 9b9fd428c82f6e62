/*
 * At each wave start, when IsActive is set, heals every alive survivor in the team by an amount
 * equal to its max health.
 */
using UnityEngine;

public class HealOnMissionStart : MonoBehaviour
{
    private RAGameManager gameManager;

    [SerializeField]
    private bool isActive;

    public bool IsActive
    {
        get => isActive;
        set => isActive = value;
    }

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();

        gameManager.WaveStarted += HeallAll;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= HeallAll;
        }
    }

    private void HeallAll(int waveNumber)
    {
        // The flag only gates the heal, and the wave subscription stays in place, so setting
        // IsActive takes effect at the next wave.
        if (!isActive)
        {
            return;
        }

        foreach (CharacterBehaviour survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            survivor.Character.Stats.Heal(survivor.Character.Stats.MaxHealth);
        }
    }
}
