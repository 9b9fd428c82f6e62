/*
 * Ends the credits by calling Finish on a scene CreditsManager, if one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsSkipButton : MonoBehaviour
{
   public void Skip() {
        CreditsManager manager = FindObjectOfType<CreditsManager>();
        if (manager != null) manager.Finish();
    }
}
