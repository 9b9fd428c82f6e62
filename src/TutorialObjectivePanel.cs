using TMPro;
using UnityEngine;

/// <summary>
/// The objective panel of the mission screen: its title names the day's objectives unless a
/// factory room forces its own title, which lasts until the next wave is prepared.
/// </summary>
public class TutorialObjectivePanel : MonoBehaviour
{
    [SerializeField] private Transform centerPoint;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private string defaultTitleKey;

    private RAGameManager gameManager;

    public Transform CenterPoint => centerPoint != null ? centerPoint : transform;

    public string Title => titleText != null ? titleText.text : null;

    private void Awake()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave += OnBeginPrepareWave;
        }
        ResetTitle();
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave -= OnBeginPrepareWave;
        }
    }

    /// <summary>
    /// A factory room forces its title as it sets its objectives during the wave: the compact list
    /// is shown afresh, and rebuilds for the room's objectives.
    /// </summary>
    public void ForceTitle(string title)
    {
        if (titleText != null)
        {
            titleText.text = title;
        }
        var list = GetComponentInChildren<CompactObjectiveStatusUI>(true);
        if (list != null)
        {
            list.gameObject.SetActive(false);
            list.gameObject.SetActive(true);
        }
    }

    public void ResetTitle()
    {
        if (titleText != null && !string.IsNullOrEmpty(defaultTitleKey))
        {
            titleText.text = Loca.Get(defaultTitleKey);
        }
    }

    private void OnBeginPrepareWave(int wave)
    {
        ResetTitle();
    }
}
