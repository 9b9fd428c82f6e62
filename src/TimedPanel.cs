/*
 * Shows a panel with a countdown from timeUntilNextRound. Subclasses drive the countdown by
 * calling handleEvaluationTime, which writes the whole seconds left and returns true once time has
 * run out.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimedPanel : MonoBehaviour
{
    [SerializeField] protected Text secondsText;

    protected float startTime;
    [SerializeField] protected float timeUntilNextRound;

    public virtual void Show() {
        gameObject.SetActive(true);
        startTime = Time.time;
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    protected bool handleEvaluationTime() {
        float timeLeft = timeUntilNextRound - (Time.time - startTime);
        // Truncates toward zero: 2.7 seconds left shows 2.
        secondsText.text = ((int)timeLeft).ToString();
        if (timeLeft <= 0) {
            return true;
        }
        return false;
    }
}
