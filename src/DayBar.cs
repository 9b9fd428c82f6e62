/*
 * Half-circle bar that lists day numbers 1 to 50 and moves to the last completed wave. Awake
 * builds the numbers, sets minXPos from their width, and hooks MissionFinished and the GUI state
 * change. Returning to the Base state jumps the bar to the stored wave after a delay.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DayBar : AbstractHalfCircleBar {

    [SerializeField] private TextMeshProUGUI numberPrefab;
    [SerializeField] private Transform content;

    private int maxNumbers;
    [SerializeField] private float numberWidth;
    [SerializeField] private float updateDelayAfterBase;
    private int recentWaveCompleted;
    private RAGameManager gameManager;
    private GUIStateManager guiStateManager;
    
    protected override void Awake() {
        base.Awake();
        maxNumbers = 50;
        GenerateNumbers();
        // With 50 numbers, minXPos spans 49 widths, for example 4900 for a width of 100.
        minXPos = numberWidth * (maxNumbers - 1);
        gameManager = RAGameManager.FindInstance();
        if(gameManager != null) {
            gameManager.MissionFinished += MissionFinished;
            // Called once directly so the current wave number is stored before any mission
            // finishes.
            MissionFinished();
        }
        guiStateManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<GUIStateManager>();
        guiStateManager.OnStateChange += OnStateChange;
        
    }

    private void OnDestroy() {
        if (gameManager != null) {
            gameManager.MissionFinished -= MissionFinished;
        }
        if (guiStateManager != null) {
            guiStateManager.OnStateChange -= OnStateChange;
        }
    }

    private void OnStateChange(GUIState state) {
        if (state == GUIState.Base) {
            DOVirtual.DelayedCall(updateDelayAfterBase, () => {
                JumpToIndex(recentWaveCompleted);
            });
        }
    }

    private void MissionFinished() {
        recentWaveCompleted = gameManager.WaveInfo.WaveNumber;
    }

    private void GenerateNumbers() {
        for (int i = 0; i < maxNumbers; i++) {
            TextMeshProUGUI newNumber = Instantiate(numberPrefab, Vector3.zero, Quaternion.identity, content);
            newNumber.text = (i + 1).ToString();
        }
    }

    public void JumpToIndex(int index) {
        // Index 0 gives 0 and index 49 gives 1; index 10 gives 10/49, about 0.204.
        Percentage = (float)index / (float)(maxNumbers-1);
    }
}
