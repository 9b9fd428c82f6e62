/*
 * Forces a pull of daily mode information through the network checker. This happens when the
 * parent DailyModePanel opens with no information loaded, or when DoReconnect is called directly.
 */
using UnityEngine;

public class ReconnectDailyButton : MonoBehaviour
{
    DailyModePanel parentPanel;

    private void Awake()
    {
        parentPanel = GetComponentInParent<DailyModePanel>();
        parentPanel.OnOpenStateChanged += OnOpenStateChanged;
    }

    private void OnDestroy()
    {
        if(parentPanel != null)
        {
            parentPanel.OnOpenStateChanged -= OnOpenStateChanged;
        }
    }

    void OnOpenStateChanged(bool expanded)
    {
        // Closing the panel, or opening it while information is already present, triggers nothing.
        if (expanded && GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation == null)
        {
            DoReconnect();
        }
    }

    public void DoReconnect()
    {
        // The forced pull runs inside DoWithNetworkConnection with a loading toast requested.
        GameObjectSingleton<NetworkChecker>.Instance.DoWithNetworkConnection(() =>
        {
            GameObjectSingleton<DailyModeController>.Instance.ForcePullInformation();
        },
        needsToastLoading: true);
    }
}
