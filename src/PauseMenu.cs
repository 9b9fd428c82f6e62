using UnityEngine;

/// <summary>
/// The in-game pause menu: opening it pauses the game, closing it resumes. The menu button toggles
/// it while the player may pause.
/// </summary>
public class PauseMenu : AbstractExpandablePanelWithBackground
{
    private readonly int menuButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.Menu);

    private PauseManager pauseManager;
    private InputInformation inputInformation;

    private void Awake()
    {
        // The menu animates while time stands still.
        ignoreTimeScale = true;
        pauseManager = GameObjectSingleton<PauseManager>.Instance;
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
    }

    private void Update()
    {
        if (inputInformation != null && inputInformation.GetButtonDown(menuButton))
        {
            Toggle();
        }
    }

    public void Toggle()
    {
        if (IsExpanded)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void Open()
    {
        if (IsExpanded || !pauseManager.CanPlayerPause)
        {
            return;
        }
        pauseManager.SetPaused(true);
        ShowPanel();
    }

    public void Close()
    {
        if (!IsExpanded)
        {
            return;
        }
        HidePanel();
        pauseManager.SetPaused(false);
    }

    private void OnDestroy()
    {
        if (IsExpanded && pauseManager != null)
        {
            pauseManager.SetPaused(false);
        }
    }
}
