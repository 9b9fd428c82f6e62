/*
 * Deactivates its object at start when daily mode is active, or, with inverse set, when it is not.
 */
using UnityEngine;

public class HideIfDailyMode : MonoBehaviour
{
    [SerializeField]
    private bool inverse;
    private InputInformation inputInformation;

    void Start()
    {
        bool hideObject = (GameObjectSingleton<DailyModeController>.Instance.Active);
        if ((!inverse && hideObject) || (inverse && !hideObject))
        {
            gameObject.SetActive(false);
        }
    }
}
