using UnityEngine;

/// <summary>
/// Marker carried from a finished run into the main menu: the specialization levels to show the
/// new unlocks for. The unlocks panel plays the summary and destroys the marker.
/// </summary>
public class MenuUnlockShow : MonoBehaviour
{
    public int startingLevel;
    public int finishingLevel;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
