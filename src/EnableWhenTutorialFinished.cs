/*
 * Activates target once the tutorial page is finished: either right away in Start if it was
 * already read, or when OnTutorialFinished fires. ShowMe unsubscribes itself.
 */
using UnityEngine;

public class EnableWhenTutorialFinished : MonoBehaviour
{
    [SerializeField]
    private TutorialPage tutorial;
    [SerializeField]
    private GameObject target;

    private void Start()
    {
        // The handler is subscribed before the read check; if the page was already read, ShowMe
        // removes it at once.
        tutorial.OnTutorialFinished += ShowMe;
        if (tutorial.HasBeenRead)
        {
            ShowMe();
        }
    }

    private void OnDestroy()
    {
        if (tutorial != null)
        {
            tutorial.OnTutorialFinished -= ShowMe;
        }
    }

    private void ShowMe()
    {
        target.SetActive(true);

        if (tutorial != null)
        {
            tutorial.OnTutorialFinished -= ShowMe;
        }
    }
}
