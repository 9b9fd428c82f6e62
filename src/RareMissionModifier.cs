/*
 * Raises RareMissionChange when the selected mission is a map mission flagged as rare. This runs
 * once at Start, and other code can call CheckRareModification again.
 */
using UnityEngine;
using UnityEngine.Events;

public class RareMissionModifier : MonoBehaviour
{
    [SerializeField]
    MissionSelectionManager missionManager;

    public UnityEvent RareMissionChange;

    private void Start()
    {
        CheckRareModification();
    }

    public void CheckRareModification()
    {
        if (missionManager.SelectedMission is IMapMission mapMission)
        {
            if (mapMission.MapSettings.isRare)
            {
                RareMissionChange.Invoke();
            }
        }
    }
}
