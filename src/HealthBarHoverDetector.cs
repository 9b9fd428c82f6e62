/*
 * Each frame in health_expandable mode, finds what the mouse is over on the player layers and
 * tells the first SurvivorHealthBar under that hit object it is hovered. In any other mode the
 * object switches itself off.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;

public class HealthBarHoverDetector : MonoBehaviour
{
    [SerializeField]
    private LayerMask playerLayerMask;

    private Camera cam;
    private SurvivorHealthBarMode mode;

    private void Start()
    {
        cam = Camera.main;
        // The handler stays subscribed while the object is inactive, so a later switch to
        // health_expandable turns it back on.
        HealthBarDisplaySetting.OnModeUpdated += OnModeUpdated;
        OnModeUpdated(HealthBarDisplaySetting.currentMode);
    }

    private void OnDestroy()
    {
        HealthBarDisplaySetting.OnModeUpdated -= OnModeUpdated;
    }

    private void OnModeUpdated(SurvivorHealthBarMode _mode)
    {
        mode = _mode;
        gameObject.SetActive(mode == SurvivorHealthBarMode.health_expandable);
    }

    private void Update()
    {
        if (mode != SurvivorHealthBarMode.health_expandable)
        {
            return;
        }
        Vector2 mousePosition = cam.ScreenToWorldPoint(Input.mousePosition);
        // A zero direction and zero distance make this a point test at the cursor's world
        // position.
        RaycastHit2D hit = Physics2D.Raycast(mousePosition, Vector2.zero, 0f, playerLayerMask);
        if (hit)
        {
            SurvivorHealthBar survivorHealthBar = hit.transform.GetComponentInChildren<SurvivorHealthBar>();
            if (survivorHealthBar != null)
            {
                survivorHealthBar.MouseHovered();
            }
        }
    }
}
