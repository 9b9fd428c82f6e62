/*
 * Deactivates its own GameObject when Start first runs, so the button is hidden from the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugSaveCreationButton : MonoBehaviour
{
    [SerializeField] private DebugSaveList saveList;

    private bool active;
    private void Start()
    {
        gameObject.SetActive(false);
    }

    public void HandlePress()
    {
    }
}
