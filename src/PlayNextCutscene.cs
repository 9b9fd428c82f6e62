/*
 * Chains timeline segments: when this director stops, it unsubscribes, deactivates this object and
 * activates the next one.
 */
using UnityEngine;
using UnityEngine.Playables;

public class PlayNextCutscene : MonoBehaviour
{
    [SerializeField] GameObject nextObject;
    PlayableDirector director;
    void Start()
    {
        director = GetComponent<PlayableDirector>();
        director.stopped += stopped;
    }

    private void stopped(PlayableDirector obj)
    {
        director.stopped -= stopped;
        gameObject.SetActive(false);
        nextObject.SetActive(true);
    }
}
