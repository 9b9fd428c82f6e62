/*
 * Deactivates its object at start when the tutorial manager reports the tutorial as active.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideIfTutorial : MonoBehaviour
{
    void Start()
    {
        if (GameObjectSingleton<TutorialManager>.Instance.Active)
        {
            gameObject.SetActive(false);
        }
    }
}
