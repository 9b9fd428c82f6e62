/*
 * Decides whether a won wave ends the game. At the start of each wave win it records whether the
 * final wave was completed, and CheckAndTriggerGameWon later ends the game as won if so.
 */
using UnityEngine;

public class GameWinTrigger : GameObjectSingleton<GameWinTrigger>
{
    [SerializeField] private FinalWaveController finalWaveController;
    private RAGameManager gameManager;
    private bool forceWin = false;
    private bool didSucceedFinalEvent = false;
    protected override bool dontDestroyOnLoad => false;
    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWonBegin += OnWaveWonBegin;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (gameManager != null)
        {
            gameManager.WaveWonBegin -= OnWaveWonBegin;
        }
    }

    private void OnWaveWonBegin(int waveNumber)
    {
        didSucceedFinalEvent = finalWaveController.IsFinaLWaveWon();
    }

    public bool CheckAndTriggerGameWon()
    {
        if (!didSucceedFinalEvent && !forceWin)
        {
            return false;
        }
        // forceWin is cleared each time a win is triggered, so it counts only once.
        forceWin = false;
        gameManager.GameOver(true);
        return true;
    }
}
