/*
 * Loads the intro cutscene scene behind the loading screen and later reports its end. DoLoad
 * stores the caller's callback and registers an action with TransitionManager;
 * TriggerFinishedCallback marks the cutscene as seen, runs the stored callback and destroys this
 * loader.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutsceneLoader : GameObjectSingleton<CutsceneLoader>
{
    protected override bool dontDestroyOnLoad => false;
    public bool HasSeenCutscene 
    {
        // Stored as an int, 1 for seen and 0 otherwise; a missing key reads as not seen.
        get => PS.SaveX.SaveFactory.CryptedSaveFile.GetInt(saveKey, 0) == 1;
        set => PS.SaveX.SaveFactory.CryptedSaveFile.SetInt(saveKey, value ? 1 : 0);
    }

    readonly string saveKey = "introCutscenePlayed";

    [SerializeField] private GameObject[] toHide;

    private Action cachedCallback;
    public void DoLoad(Action finishedCallback)
    {
        cachedCallback = finishedCallback;

        Action<Action> callback = (cb) => {
            foreach (GameObject item in toHide)
            {
                item.SetActive(false);
            }
            SceneManager.LoadSceneAsync("Intro Cutscene", LoadSceneMode.Additive);
            // Declared as null first so the lambda can refer to itself and unsubscribe once the
            // cutscene scene has loaded.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoadCallback = null;

            sceneLoadCallback = (s, mode) => {
                Debug.Log("Scene loaded: " + s.name);
                // Other scenes loaded meanwhile are ignored and keep the handler subscribed.
                if (s.name != "Intro Cutscene") return;

                DOVirtual.DelayedCall(0.2f, () => {
                    cb.Invoke();
                });
                SceneManager.sceneLoaded -= sceneLoadCallback;
            };

            SceneManager.sceneLoaded += sceneLoadCallback;
        };

        TransitionManager.Instance.RegisterActionForLoadingScreen(callback);
    }
    public void TriggerFinishedCallback()
    {
        HasSeenCutscene = true;
        cachedCallback?.Invoke();
        Destroy(gameObject);
    }
}
