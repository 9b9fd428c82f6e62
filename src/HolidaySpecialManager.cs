/*
 * At Start, activates the objects of the first holiday spec, in array order, whose date window is
 * open, then removes only this component. When no window is open, the whole GameObject is
 * destroyed instead.
 */
using UnityEngine;

public class HolidaySpecialManager : MonoBehaviour
{
    [SerializeField]
    private HolidaySpec[] holidaySpecifications;

    private void Start()
    {
        searchAndActivateProperHoldiaySpecial();
    }

    private void searchAndActivateProperHoldiaySpecial()
    {
        HolidaySpec target = default;
        bool foundOne = false;

        foreach (HolidaySpec s in holidaySpecifications)
        {
            if (!s.holiday.HoldiaySpecialValid())
            {
                continue;
            }

            target = s;
            foundOne = true;
            // Only the first match is used, even when several holiday windows overlap.
            break;
        }

        if (foundOne)
        {
            ActivateHolidaySpecial(target);
            Destroy(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private static void ActivateHolidaySpecial(HolidaySpec h)
    {
        foreach (GameObject go in h.objectsToActivateOnSpecial)
        {
            go.SetActive(true);
        }
    }
}
