/*
 * Loads the "Main Menu" scene asynchronously inside a TransitionManager loading-screen action.
 * When that scene loads, it runs the optional caller callback and then signals the transition to
 * continue. The static isLoadingMenu flag drops further requests until the menu has loaded, and
 * the scene handler removes itself after firing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class MainMenuLoader
{
    private static float delayBeforeLoadingMap = 0.5f;
    private static bool isLoadingMenu = false;

    public static void LoadMainMenu(System.Action additionalCallback = null)
    {
        System.Action<System.Action> action = callback =>
        {
            if (isLoadingMenu)
            {
                return;
            }
            isLoadingMenu = true;

            // Then load the menu
            SceneManager.LoadSceneAsync("Main Menu");

            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoadCallback = null;
            sceneLoadCallback = (scene, mode) =>
            {
                Debug.Log("Scene loaded: " + scene.name);
                // Other scenes that load meanwhile are ignored, and the handler stays subscribed.
                if (scene.name != "Main Menu")
                {
                    return;
                }

                additionalCallback?.Invoke();
                callback();

                SceneManager.sceneLoaded -= sceneLoadCallback;
                isLoadingMenu = false;
            };
            SceneManager.sceneLoaded += sceneLoadCallback;
        };

        // this implicitly tells the TransitionManager to start its next
        // transition immediately whenever it's ready to do that
        GameObjectSingleton<TransitionManager>.Instance.RegisterActionForLoadingScreen(action);
    }
}
