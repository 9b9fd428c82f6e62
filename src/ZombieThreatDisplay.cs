using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a threat level: the number, one-based as the player reads it, and a row of markers that
/// fill up within each threat iteration.
/// </summary>
public class ZombieThreatDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelField;
    [SerializeField] private Image[] levelMarkers = new Image[0];
    [SerializeField] private Color activeMarkerColor = Color.red;
    [SerializeField] private Color inactiveMarkerColor = Color.gray;

    private void Start()
    {
        Refresh(GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel);
    }

    public void Refresh(int level)
    {
        if (levelField != null)
            levelField.text = (level + 1).ToString();

        if (levelMarkers.Length == 0)
            return;

        // With five markers, level 7 lights three: the level within its group of five, plus one.
        var active = level % levelMarkers.Length + 1;
        for (var i = 0; i < levelMarkers.Length; i++)
        {
            if (levelMarkers[i] != null)
                levelMarkers[i].color = i < active ? activeMarkerColor : inactiveMarkerColor;
        }
    }
}
