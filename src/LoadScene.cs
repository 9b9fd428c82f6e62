/*
 * Once enabled, loads sceneName additively as soon as any scene finishes loading, then destroys
 * this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class LoadScene : MonoBehaviour
{
    [SerializeField]
    private string sceneName;

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        LoadTargetScene();
        // Destroying the component runs OnDisable, which removes the handler so later loads
        // trigger nothing.
        Destroy(this);
    }

    private void LoadTargetScene()
    {
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
    }
}
