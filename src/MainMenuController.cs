/*
 * Provides the main menu entry points for new, continued, tutorial and daily runs. Awake loads the
 * save file before other setup, and the continue button is shown only when a saved run exists. A
 * new run goes through a tutorial check, the difficulty picker and, if not yet seen, the intro
 * cutscene. It then clears the stored run, persists and calls StartGame. StartGame registers a
 * loading-screen action with the TransitionManager that loads the "Game" scene and signals the
 * transition once that scene reports loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using DG.Tweening;

public class MainMenuController : MonoBehaviour
{

    [SerializeField] private SaveGameManager saveGameManager;
    [SerializeField] private RunPersistencyManager persistency;
    [SerializeField] private GameObject continueButton;
    [SerializeField] private DifficultyUI diffUi;

    private DailyModeController dailyModeController;
    private TutorialCompletedChecker tutorialCompletedChecker;

    private bool isLoading;

    private void Awake()
    {
        saveGameManager.Load();

        dailyModeController = GameObjectSingleton<DailyModeController>.Instance;
    }

    private void Start()
    {
        tutorialCompletedChecker = FindObjectOfType<TutorialCompletedChecker>();

	    continueButton.SetActive(persistency.IsThereRunToContinue());
    }

    public void StartNewRun()
    {
        dailyModeController.DisableDailyMode();
        System.Action startNewGame = () =>
        {
            diffUi.ShowDifficultyUI(() => // callback of the next step after tutorial completion
            {
                DoActionAfterCutscene(() =>
                {
                    // Abandoning an unfinished run ends the current win streak.
                    if (persistency.IsThereRunToContinue()) {
                        GameObjectSingleton<WinsTracker>.Instance.EndWinStreak();
                    }
                    persistency.Clear(saveGameManager.ES3File);
                    saveGameManager.Persist();
    
                    StartGame();
                });
            });
        };

        // Players who need the tutorial go to StartTutorialGame instead of the difficulty picker.
        tutorialCompletedChecker.CheckIfNeedsTutorial(StartTutorialGame, startNewGame);
    }

    public void ContinueGame()
    {
        dailyModeController.DisableDailyMode();
        StartGame();
    }

    public void StartGame()
    {
        // isLoading is set after the action is registered and is not cleared here, so repeated
        // presses start only one load.
        if (isLoading)
        {
            return;
        }

        EventSystem.current.SetSelectedGameObject(null);

        // Start loading screen
        GameObjectSingleton<TransitionManager>.Instance.RegisterActionForLoadingScreen((callback) =>
        {

            // Wait a little for the swipe transition to appear
            DOVirtual.DelayedCall(.2f, () =>
            {

                // The false argument makes the 0.2 s delay follow Time.timeScale.
                SceneManager.LoadScene("Game");
            }, false);

            // Declared first so the handler can unsubscribe itself. It ignores other scenes and
            // hands control back to the transition once "Game" loads.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoadCallback = null;
            sceneLoadCallback = (scene, mode) =>
            {

                if (scene.name != "Game")
                {
                    return;
                }

                callback();
                SceneManager.sceneLoaded -= sceneLoadCallback;
            };
            SceneManager.sceneLoaded += sceneLoadCallback;
        });

        isLoading = true;
    }

    public void StartTutorialGame()
    {
        DoActionAfterCutscene(() =>
        {
            dailyModeController.DisableDailyMode();
            persistency.Clear(saveGameManager.ES3File);
            saveGameManager.Persist();

            TutorialManager tutorialManager = GameObjectSingleton<TutorialManager>.Instance;
            tutorialManager.Active = true;
            tutorialManager.SetStartingState();

            StartGame();
        });
    }

    public void StartDailyGame()
    {
        persistency.Clear(saveGameManager.ES3File);
        saveGameManager.Persist();

        // Daily runs skip the tutorial check, the difficulty picker and the cutscene.
        dailyModeController.PrepareRunForDaily();

        StartGame();
    }

    private void DoActionAfterCutscene(System.Action action)
    {
        EventSystem.current.SetSelectedGameObject(null);
        CutsceneLoader cutsceneLoader = GameObjectSingleton<CutsceneLoader>.Instance;
        // Runs the action at once if the cutscene was already seen, else hands it to the cutscene
        // loader to run afterwards.
        if (cutsceneLoader.HasSeenCutscene)
        {
            action?.Invoke();
        }
        else
        {
            cutsceneLoader.DoLoad(action);
        }
    }
}
