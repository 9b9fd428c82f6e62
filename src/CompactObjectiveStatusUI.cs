/*
 * Shows one compact progress row per objective slot that has a current objective, and rebuilds the
 * rows each time the game manager reports a wave start. The manager is looked up on enable rather
 * than serialized. If a wave is already running at that moment, the rows are built straight away.
 * ShowFullOverview opens the larger overview panel with its reward, new and skip controls turned
 * off.
 */
using UnityEngine;

public class CompactObjectiveStatusUI : MonoBehaviour
{
    private RAGameManager gameManager;
    [SerializeField] private ObjectiveSystem objectiveSystem;
    [SerializeField] private ObjectiveOverViewUI overviewUI;
    
    [SerializeField] private ObjectiveProgressUIInstance prefab;

    private void OnEnable()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager == null) return;
        
        gameManager.WaveStarted += OnWaveStarted;
        
        // Covers enabling mid-wave, after the WaveStarted event has already fired.
        if (gameManager.WaveInfo != null && gameManager.WaveInfo.IsWaveRunning)
        {
            OnWaveStarted(gameManager.WaveInfo.WaveNumber);
        }
    }

    private void OnDisable()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= OnWaveStarted;
        }
    }

    private void OnWaveStarted(int waveNumber)
    {
        rebuild();
    }

    private void rebuild()
    {
        foreach (Transform child in transform)
        {
            // Destroy is deferred to the end of the frame, so the old rows still exist while the
            // new ones are added after them.
            Destroy(child.gameObject);
        }
        var currentSlots = objectiveSystem.CurrentObjectiveSlots;
        if (currentSlots == null) return;
        
        foreach (var slot in currentSlots)
        {
            setupForSlot(slot);
        }
    }

    private void setupForSlot(ObjectiveSlot slot)
    {
        // Slots without an objective get no row.
        if (slot.CurrentObjective == null) return;

        var instance = Instantiate(prefab, transform);
        instance.Setup(slot);
    }

    public void ShowFullOverview()
    {
        overviewUI.SetRewardCollectionEnabled(false);
        overviewUI.SetNewEnabled(false);
        overviewUI.SetSkipEnabled(false);
        overviewUI.ClearCloseCallback();
        overviewUI.SetVisiblity(true);
    }
}
