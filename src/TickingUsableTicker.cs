/*
 * Every tickInterval seconds, calls the usable's Selected as if the player had picked it, but only
 * when its token type holds at least the current price. With onlyDuringWave set, the timer stays
 * at zero outside a running wave.
 */
using UnityEngine;

/// <summary>
/// Uses the usable on this object by itself every tick while a wave runs, whenever its tokens
/// cover the price.
/// </summary>
public class TickingUsableTicker : MonoBehaviour
{
    [SerializeField] private float tickInterval = 1f;
    [SerializeField] private bool onlyDuringWave = true;

    private Usable usable;
    private RAGameManager gameManager;
    private float timeSinceLastTick;

    private void Awake()
    {
        usable = GetComponent<Usable>();
    }

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
    }

    private void Update()
    {
        if (usable == null)
        {
            return;
        }

        // If no game manager was found, onlyDuringWave keeps the ticker from ever firing.
        if (onlyDuringWave && (gameManager == null || !gameManager.WaveInfo.IsWaveRunning))
        {
            timeSinceLastTick = 0f;
            return;
        }

        timeSinceLastTick += Time.deltaTime;
        if (timeSinceLastTick < tickInterval)
        {
            return;
        }

        // Resetting to zero drops any overshoot: with an interval of 1 and 1.3 seconds elapsed,
        // the next tick still waits a full second. A tick skipped for lack of tokens also waits a
        // full interval.
        timeSinceLastTick = 0f;

        var tokens = usable.TokenType;
        if (tokens == null || tokens.AvailableTokens < usable.RequiredAmountOfTokens)
        {
            return;
        }

        usable.Selected();
    }
}
