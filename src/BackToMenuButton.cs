/*
 * Returns to the main menu. When prompts are on, it first asks for confirmation through the popup:
 * always in daily mode, otherwise only from the Game state.
 */
using UnityEngine;

public class BackToMenuButton : MonoBehaviour
{
  [SerializeField] private bool showAd = false;

  [SerializeField] private bool usePrompts;

  private bool pressed;

  public event System.Action WasPressed;

  public void OnPressed()
  {
    if (pressed) return;

    if(usePrompts)
    {
      if(!GameObjectSingleton<DailyModeController>.Instance.Active)
      {
        if(GameObjectSingleton<GUIStateManager>.Instance.CurrentState == GUIState.Game)
        {
          //Lose progress
        Popup.Instance.SetText("pause", "interface/mission_progress_loose");
        Popup.Instance.ShowPrompt(()=>
        {
          PressAction();
        });
        }
        else
        {
          PressAction();
        }
      }
      else
      {
        Popup.Instance.SetText("pause", "interface/daily_mode_progress_lost");
        Popup.Instance.ShowPrompt(()=>
        {
          PressAction();
        });
      }
    }
    else
      PressAction();
  }

  /// <summary>
  /// Unpausing is handed to the menu loader as a callback rather than done immediately.
  /// </summary>
  private void PressAction()
  {
    MainMenuLoader.LoadMainMenu(()=> GameObjectSingleton<PauseManager>.Instance.SetPaused(false));
    GameObjectSingleton<TransitionManager>.Instance.ScreenFinishedHiding();
    WasPressed?.Invoke();
    // Once this is true, every later OnPressed returns at its first check.
    pressed = true;
  }
}
