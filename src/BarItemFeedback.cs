using UnityEngine;

/// <summary>
/// Item feedback in the feedback bar; can also mark that the item's upgrade caused it.
/// </summary>
public class BarItemFeedback : ItemFeedback
{
    [SerializeField] private GameObject upgradeIcon;

    public void SetUpgradeIconActive(bool active)
    {
        if (upgradeIcon != null)
        {
            upgradeIcon.SetActive(active);
        }
    }
}
