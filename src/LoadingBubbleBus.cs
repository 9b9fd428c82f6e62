/*
 * Drives the bus shown during loading: choosing a direction hides every parallax object,
 * reactivates this object, points the truck animation that way, plays the audio and shows the one
 * matching parallax object. hideAll pauses the audio and hides the parallax objects and this
 * object.
 */
using UnityEngine;

public class LoadingBubbleBus : MonoBehaviour
{
    [SerializeField]
    private AudioSource audio;
    [SerializeField]
    private GameObject upParallaxObject;
    [SerializeField]
    private GameObject downParallaxObject;
    [SerializeField]
    private GameObject leftParallaxObject;
    [SerializeField]
    private GameObject rightParallaxObject;
    [SerializeField]
    private SurvivorTruckAnimation survivorTruckAnimation;

    void Awake()
    {
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<LoadingBubbleBus>();
    }

    // Sets a random direction for the bus.
    public void SetRandomDirection()
    {
        // The int range excludes 4, giving 0 to 3, cast to Direction in SetDirection.
        int randomDirection = Random.Range(0, 4);
        TutorialManager tutorial = GameObjectSingleton<TutorialManager>.Instance;
        // During the tutorial's BusBreakdown state the bus always goes left.
        if (tutorial.Active && tutorial.currentState == TutorialState.BusBreakdown)
        {
            randomDirection = (int)Direction.Left;
        }
        SetDirection(randomDirection);
    }

    public void SetDirection(int dirInt)
    {
        // hideAll deactivates this object, so it is reactivated right after.
        hideAll();
        gameObject.SetActive(true);
        Direction dir = (Direction)dirInt;
        survivorTruckAnimation.SetDirection(dir);
        audio.Play();
        switch (dir)
        {
            case Direction.Up:
                upParallaxObject.SetActive(true);
                break;
            case Direction.Down:
                downParallaxObject.SetActive(true);
                break;
            case Direction.Left:
                leftParallaxObject.SetActive(true);
                break;
            case Direction.Right:
                rightParallaxObject.SetActive(true);
                break;
            // Values with no case leave every parallax object hidden while the audio still plays.
            default:
                break;
        }
    }


    public void hideAll()
    {
        audio.Pause();
        upParallaxObject.SetActive(false);
        downParallaxObject.SetActive(false);
        leftParallaxObject.SetActive(false);
        rightParallaxObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
