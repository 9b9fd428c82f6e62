/*
 * At Start, invokes onHolidayValid when the holiday's date window contains the current date, or,
 * with invert set, when it does not.
 */
using UnityEngine;
using UnityEngine.Events;

public class GenericHolidayEvent : MonoBehaviour
{
    [SerializeField]
    private HolidayObject holiday;
    [SerializeField]
    private bool invert;

    public UnityEvent onHolidayValid;

    private void Start()
    {
        bool isValid = holiday.HoldiaySpecialValid();

        if (invert)
        {
            isValid = !isValid;
        }

        if (isValid)
        {
            onHolidayValid.Invoke();
        }
    }
}
