using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marker over the truck that shows how long the engine still needs before the squad can call the
/// truck back; the truck shows it when it unloads and hides it when the cooldown stops.
/// </summary>
public class TruckCooldownMarker : MonoBehaviour
{
    [SerializeField]
    private GameObject visual;

    [SerializeField]
    private Image fillImage;

    public bool Showing { get; private set; }

    private GameObject Visual => visual != null ? visual : gameObject;

    public void Show()
    {
        Showing = true;
        Visual.SetActive(true);
        UpdateFill();
    }

    public void Hide()
    {
        Showing = false;
        Visual.SetActive(false);
    }

    private void Update()
    {
        if (Showing)
        {
            UpdateFill();
        }
    }

    private void UpdateFill()
    {
        if (fillImage == null)
        {
            return;
        }
        BackToTruckManager manager = GameObjectSingleton<BackToTruckManager>.Instance;
        float total = manager.InitialCooldown;
        // Full once the cooldown has run out.
        fillImage.fillAmount = total > 0f ? 1f - Mathf.Clamp01(manager.CooldownRemaining / total) : 1f;
    }
}
