/*
 * Singleton holding tutorial progress: the current TutorialState for this session, and completion
 * flags stored as integer 1 in the save file under fixed keys. Skipping sets the skipped key, then
 * marks the main and specialization tutorials complete. Resetting writes 0 to both completion
 * keys, leaves the skipped key unchanged, saves and raises OnTutorialReset.
 */
using System;
using PS.SaveX;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialManager : GameObjectSingleton<TutorialManager>
{
    public static string SaveKey = "hasPlayedTutorial";
    public static string SpecSaveKey = "hasPlayedSpecTutorial";
    public static string SkippedKey = "hasSkippedTutorial";

    public static bool IsTutorialComplete => SaveFactory.SaveFile.GetInt(SaveKey) == 1;
    public static bool IsSpecTutorialComplete => SaveFactory.SaveFile.GetInt(SpecSaveKey) == 1;

    public bool Active;
    public event Action OnSpecTutorialComplete;
    public event Action<bool> OnTutorialComplete;
    public event Action OnTutorialReset;

    public TutorialState currentState;

    private void Start()
    {
        SetStartingState();
    }

    public void SetStartingState()
    {
        currentState = TutorialState.FirstBase;
    }

    public void SetTutorialAsSkipped()
    {
        SaveFactory.SaveFile.SetInt(SkippedKey, 1);
        SetTutorialAsComplete(true);
        SetSpecTutorialAsComplete();
    }
    
    public void SetTutorialAsComplete(bool skipped = false)
    {
        Active = false;
        // Listeners run before the flag is written, so during this event IsTutorialComplete still
        // returns the old value.
        OnTutorialComplete?.Invoke(skipped);
        SaveFactory.SaveFile.SetInt(SaveKey, 1);
        SaveFactory.SaveFile.Save();
    }

    public void SetSpecTutorialAsComplete()
    {
        OnSpecTutorialComplete?.Invoke();  
        SaveFactory.SaveFile.SetInt(SpecSaveKey, 1);
        SaveFactory.SaveFile.Save();
    }

    public void ResetTutorial()
    {
        SaveFactory.SaveFile.SetInt(SpecSaveKey, 0);
        SaveFactory.SaveFile.SetInt(SaveKey, 0);
        SaveFactory.SaveFile.Save();
        OnTutorialReset?.Invoke();
    }
}
