/*
 * Start destroys this button, its input field and the alsoDestroy objects as soon as it runs. The
 * remaining members derive daily seeds: the first daily information received becomes OriginalSeed
 * and seeds a generator, and each press forces the controller onto the next generated seed.
 */
using Random = RandomNumberGeneration.Random;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using RogueArchitect.Save;

public class DailyModeRerollButton : MonoBehaviour
{
    /// <summary>
    /// Because this field is static, the first seed survives across scenes and later
    /// DailyInformationReceived calls leave it alone.
    /// </summary>
    public static DailyModeInformation OriginalSeed;

    [SerializeField] private Text displayField;

    private DailyModeController daily;
    private Random generator;
    private int dailyNumber;

    [SerializeField] private TMP_InputField input;

    [SerializeField] private GameObject[] alsoDestroy;

    void Start()
    {
        Destroy(gameObject);
        Destroy(input.gameObject);
        foreach (var item in alsoDestroy) {
			Destroy(item);
		}
    }

    private void OnDestroy() {
        if (daily != null) {
            daily.DailyInformationReceived -= DailyInformationReceived;
        }
    }

    private void DailyInformationReceived(DailyModeInformation info) {
        if (info == null) {
            return;
        }

        if(OriginalSeed == null) {
            OriginalSeed = info;
            SetupGenerator();
        }

        if (daily != null) {
            daily.DailyInformationReceived -= DailyInformationReceived;
        }
    }

    void UpdateDisplay()
    {
        displayField.text = "daily " + dailyNumber;
    }

    void SetupGenerator()
    {
        generator = new Random(OriginalSeed.seed);
        dailyNumber = 1;
        daily.DebugForceDailySeed(OriginalSeed.seed);
        UpdateDisplay();
    }

    public void HandlePress()
    {
        // The counter starts at 1 from SetupGenerator, so the first press shows daily 2.
        dailyNumber++;
        int seed = generator.Next(0, int.MaxValue);
        daily.DebugForceDailySeed(seed);
        UpdateDisplay();
    }

    public void HandleForcedPress()
    {
        // int.Parse throws on non-numeric text, so in that case no seed is forced.
        int seed = int.Parse(input.text);
        daily.DebugForceDailySeed(seed);

        UpdateDisplay();
    }
}
