/*
 * Shows the current prestige cost in parts, updating only when the prestige manager reports a
 * level change. It stays subscribed only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrestigePrice : MonoBehaviour
{
    [SerializeField]
    private Text prestigePrice;

    PrestigeManager prestigeManager;
    private void OnEnable()
    {
        prestigeManager = FindObjectOfType<PrestigeManager>();
        // Nothing is written on enable; the text first changes at the next level change.
        prestigeManager.PrestigeLevelChanged += PrestigeChanged;
    }

    private void PrestigeChanged(int obj)
    {
        prestigePrice.text = prestigeManager.Cost.Parts.ToString();
    }

    private void OnDisable()
    {
        if (prestigeManager != null)
        {
            prestigeManager.PrestigeLevelChanged -= PrestigeChanged;
        }
    }
}
