/*
 * Shows and hides the base screen's canvas, currency panel and start buttons as the GUI state, the
 * truck's travel and food distribution change. Entering Game or GoingToGame hides everything at
 * once. Returning from Game to Base keeps the UI hidden until the truck arrives, and zooms the
 * camera in on arrival. Starvation flagged by the food calculation keeps the UI hidden until food
 * is distributed. Start subscribes to all these events and then replays the current food and GUI
 * state, so the flags start out matching the scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// This script will enable and disable parts of the base manually because we have no way of using canvasGroup on a canvas that is a child of the main canvas
/// </summary>
public class BaseCanvasEnabler : MonoBehaviour
{
  [SerializeField] private Canvas mainCanvas;
  [SerializeField] private CanvasGroup mainCanvasGroup;
  [SerializeField] private GameObject startButtonsPanel;
  [SerializeField] private GameObject controllerNavigation;

  [Header("Base Settings")]
  [SerializeField] private float zoomOutSize = 12f;
  [SerializeField] private float zoomInSize = 10f;


  private GUIStateManager guiStateManager;
  private SurvivorManager survivorManager;

  private SurvivorTruck survivorTruck;

  private FoodResourceEffect foodResourceEffect;

  private CurrencyPanel currencyPanel;

  private GUIState oldState;

  /// <summary>
  /// These flags carry a pending reveal or zoom from one event to a later one, and OnArrivedAtBase
  /// clears all three.
  /// </summary>
  private bool waitingForTruckToArriveAtBase;
  private bool waitingForSurvivorToUnload;
  private bool waitingForZoomIn;

  private bool survivorsScheduledToStarve;

  private Camera cam;

  // Start is called before the first frame update
  void Start()
  {
    cam = Camera.main;
    currencyPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CurrencyPanel>();
    survivorTruck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
    survivorTruck.OnArrivedAtBase += OnArrivedAtBase;
    survivorTruck.OnStartedDriving += OnStartedDriving;
    survivorTruck.OnStartedUnloadingCharacters += OnStartedUnloadingCharacters;
    guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
    guiStateManager.OnStateChange += OnStateChange;

    foodResourceEffect = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<FoodResourceEffect>();
    foodResourceEffect.OnFoodCalculated += OnFoodCalculated;
    foodResourceEffect.OnFoodDistributed += OnFoodDistributed;

    survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
    // The food replay must come before the state replay, because OnStateChange reads
    // survivorsScheduledToStarve.
    OnFoodCalculated(foodResourceEffect.SurvivorsScheduledToStarve);
    OnStateChange(guiStateManager.CurrentState);
  }

  private void OnDestroy()
  {
    if (guiStateManager != null) 
      guiStateManager.OnStateChange -= OnStateChange;
    if (survivorTruck != null)
    {
      survivorTruck.OnArrivedAtBase -= OnArrivedAtBase;
      survivorTruck.OnStartedDriving -= OnStartedDriving;
      survivorTruck.OnStartedUnloadingCharacters -= OnStartedUnloadingCharacters;
    }
    if (foodResourceEffect != null)
    {
      foodResourceEffect.OnFoodCalculated -= OnFoodCalculated;
      foodResourceEffect.OnFoodDistributed -= OnFoodDistributed;
    }
  }

  private void OnFoodCalculated(bool _survivorsScheduledToStarve)
  {
    survivorsScheduledToStarve = _survivorsScheduledToStarve;
  }
  private void OnFoodDistributed(bool _survivorsStarved)
  {
    // Reveals the UI only if a team survivor is still alive. The starve flag is cleared either
    // way, so later arrivals can show the UI again.
    if (survivorManager.AliveSurvivorsInTeam.Length > 0)
      FadeToVisible(true);
    survivorsScheduledToStarve = false;
  }
  private void OnStartedDriving(Vector3 dir)
  {
    // Leaving during play fades the UI out and arms waitingForSurvivorToUnload, so the next unload
    // fades it back in.
    if (GameObjectSingleton<GUIStateManager>.Instance.CurrentState == GUIState.Game)
    {
      FadeToVisible(false);
      waitingForSurvivorToUnload = true;
    }
    else if (waitingForZoomIn)
    {
      // Outside play, a pending zoom-in first goes out to zoomOutSize over 0.1 s, and arrival
      // later tweens to zoomInSize over 1 s.
      cam.DOOrthoSize(zoomOutSize, 0.1f).SetUpdate(false).SetEase(Ease.InOutSine);
    }
  }

  private void OnStartedUnloadingCharacters()
  {
    if (waitingForSurvivorToUnload && GameObjectSingleton<GUIStateManager>.Instance.CurrentState == GUIState.Game)
    {
      FadeToVisible(true);
    }
    waitingForSurvivorToUnload = false;
  }
  private void OnArrivedAtBase()
  {
    if(waitingForZoomIn)
      cam.DOOrthoSize(zoomInSize, 1f).SetUpdate(false).SetEase(Ease.InOutSine);

    // Shows the UI only if it was hidden waiting for this arrival and nobody is about to starve.
    // In the starving case, OnFoodDistributed may reveal it later.
    if (waitingForTruckToArriveAtBase && !survivorsScheduledToStarve)
      FadeToVisible(true);
    waitingForTruckToArriveAtBase = false;
    waitingForZoomIn = false;
    waitingForSurvivorToUnload = false;
  }

  private void OnStateChange(GUIState state)
  {
    //Special case for going to game
    if (state == GUIState.Game || state == GUIState.GoingToGame)
    {
      //Just set hidden
      SetAllVisible(false);
    }
    else
    {
      //If on base
      if (oldState == GUIState.Game && state == GUIState.Base)
      {
        waitingForZoomIn = true;
      }
      if (survivorsScheduledToStarve)
      {
        SetAllVisible(false);
      }
      else
      {
        // Game to Base stays hidden until OnArrivedAtBase fades it in; any other non-game
        // transition without pending starvation shows the UI at once.
        if (oldState == GUIState.Game && state == GUIState.Base)
        {
          SetAllVisible(false);
          waitingForTruckToArriveAtBase = true;
        }
        else
          SetAllVisible(true);
      }
    }
    // Updated last, because both Game-to-Base checks above compare against the previous state.
    oldState = state;
  }

  /// <summary>
  /// Applies the change instantly. In the Base state it keeps startButtonsPanel active even when
  /// hiding, unlike FadeToVisible.
  /// </summary>
  private void SetAllVisible(bool visible)
  {
    SetCurrencyPanelVisible(visible);
    mainCanvasGroup.alpha = visible ? 1 : 0;
    mainCanvasGroup.interactable = visible;
    mainCanvasGroup.blocksRaycasts = visible;
    if (guiStateManager.CurrentState == GUIState.Base)
    {
      startButtonsPanel.SetActive(true);
      controllerNavigation.SetActive(visible);
    }
  }

  private void FadeToVisible(bool visible)
  {
    SetCurrencyPanelVisible(visible);

    var alpha = visible ? 1 : 0;
    mainCanvasGroup.interactable = visible;
    mainCanvasGroup.blocksRaycasts = visible;
    // SetUpdate(true) runs the fade independently of Time.timeScale, so it completes even when the
    // time scale is zero.
    mainCanvasGroup.DOFade(alpha, 0.25f).SetUpdate(true);
    if (guiStateManager.CurrentState == GUIState.Base)
    {
      startButtonsPanel.SetActive(visible);
      controllerNavigation.SetActive(visible);
    }
  }

  private void SetCurrencyPanelVisible(bool visible)
  {
    if(visible)
      currencyPanel.Show(this, mainCanvas.sortingOrder + 1);
    else
      currencyPanel.StopShowing(this);
  }

}
