/*
 * Shows a parent day-range room's remaining days as text and a fill bar, and hides itself once the
 * target is reached. It plays an hourglass as days advance and a checkbox when the count hits the
 * target. It removes itself when no room is found or the room needs at most one day.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoomDayCounter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textField;
    [SerializeField] private Image fill;
    [SerializeField] private RoomFeedbackIcon hourglassFeedback;
    [SerializeField] private RoomFeedbackIcon checkboxFeedback;

    private AbstractDayRangeTriggeredRoom room;
    /// <summary>
    /// Starts high so the first update never counts as an advance and plays no hourglass.
    /// </summary>
    private int oldDaysPassed = 999;

    private void Start()
    {
        room = GetComponentInParent<AbstractDayRangeTriggeredRoom>();
        if(room == null || room.DaysNeededToPass <= 1)
        {
            Destroy(gameObject);
            return;
        }
        
        room.OnCurrentDaysPassedUpdated += OnCurrentDaysPassedUpdated;
        OnCurrentDaysPassedUpdated(room.CurrentDaysPassed);
    }

    private void OnDestroy()
    {
        if (room != null)
        {
            room.OnCurrentDaysPassedUpdated -= OnCurrentDaysPassedUpdated;
        }
    }

    private void OnCurrentDaysPassedUpdated(int currentDaysPassed)
    {
        int daysLeft = room.DaysNeededToPass - currentDaysPassed;
        textField.text = daysLeft.ToString();
        // Example: with 4 days needed and 1 passed, the text shows "3" and the bar fills a
        // quarter.
        float fillAmount = (float)currentDaysPassed / (float)room.DaysNeededToPass;
        fill.fillAmount = fillAmount;

        if (currentDaysPassed == room.DaysNeededToPass)
        {
            if (checkboxFeedback != null)
            {
                checkboxFeedback.PlayFeedback();
            }
        }
        else if (currentDaysPassed > oldDaysPassed && hourglassFeedback != null)
        {
            hourglassFeedback.PlayFeedback();
        }

        // The counter is hidden from the target day onward.
        gameObject.SetActive(currentDaysPassed < room.DaysNeededToPass);
        oldDaysPassed = currentDaysPassed;
    }
}
