/*
 * Forces a click on a ClickerUsable during a wave. The click lands at the mouse position when the
 * mouse or keyboard is in use and at the screen centre otherwise, converted to world space by the
 * main camera.
 */
using UnityEngine;

public sealed class ControllerActivatedUsable : MonoBehaviour 
{
    [SerializeField]
    private ClickerUsable usable;

    private RAGameManager gameManager;
    private Camera cam;
    private InputInformation inputInformation;

    private void Start() {
        cam = Camera.main;
        gameManager = RAGameManager.FindInstance();
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
    }

    public void ActivateUsable() {
        if (!gameManager.WaveInfo.IsWaveRunning) {
            return;
        }
        Vector3 point = inputInformation.UsingMouse || inputInformation.UsingKeyboard
            ? Input.mousePosition
            : WorldMouseClicker.ScreenCenterPosition();
        usable.ForceClick( cam.ScreenToWorldPoint(point));
    }
}
