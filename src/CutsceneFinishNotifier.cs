/*
 * On Start, tells the CutsceneLoader singleton that the cutscene has finished.
 */
using UnityEngine;

public class CutsceneFinishNotifier : MonoBehaviour
{
    void Start()
    {
        GameObjectSingleton<CutsceneLoader>.Instance.TriggerFinishedCallback();    
    }
}
