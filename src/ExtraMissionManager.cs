using UnityEngine;

/// <summary>
/// Holds the extra mission unlocked on the map (by looting a sign): it is offered first in the
/// next mission selection and dropped once a mission has been chosen there.
/// </summary>
public class ExtraMissionManager : MonoBehaviour
{
    private RAGameManager gameManager;

    public string CurrentExtraMissionId { get; private set; } = string.Empty;

    public void ActivateExtramission(string missionId)
    {
        CurrentExtraMissionId = missionId ?? string.Empty;
    }

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
            gameManager.OnMissionSelected += OnMissionSelected;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
            gameManager.OnMissionSelected -= OnMissionSelected;
    }

    private void OnMissionSelected()
    {
        CurrentExtraMissionId = string.Empty;
    }
}
