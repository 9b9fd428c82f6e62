/*
 * Shows a stat as a row of dots by enabling the first N images and disabling the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCardStatBar : MonoBehaviour
{
    [SerializeField]
    private Image[] DotFills;

    /// <summary>
    /// With five dots, 2 enables indices 0 and 1; zero or less hides all, and values past the
    /// length fill every dot.
    /// </summary>
    public void SetFill(int dotsToFill)
    {
        for (int i = 0; i < this.DotFills.Length; i++)
        {
            this.DotFills[i].enabled = i < dotsToFill;
        }
    }
}
