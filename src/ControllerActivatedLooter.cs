/*
 * While a wave is running, loots currency at the world point under the screen centre, found
 * through the main camera cached at Start.
 */
using UnityEngine;

public sealed class ControllerActivatedLooter : MonoBehaviour
{
    private CurrencyLooter looter;
    private RAGameManager gameManager;
    private Camera cam;

    private void Start() {
        cam = Camera.main;
        looter = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CurrencyLooter>();
        gameManager = RAGameManager.FindInstance();
    }

    public void ActivateLooter() {
        if (!gameManager.WaveInfo.IsWaveRunning) {
            return;
        }
        // The conversion uses the camera's current view, so the loot point follows the camera as
        // it moves.
        looter.ClickToLootCurrency(cam.ScreenToWorldPoint(WorldMouseClicker.ScreenCenterPosition()));
    }
}
