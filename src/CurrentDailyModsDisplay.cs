/*
 * Lists the active daily run's modifiers once, at Start. With daily mode inactive the container is
 * hidden; otherwise its existing children are destroyed, and one display prefab is instantiated
 * and applied per modifier.
 */
using UnityEngine;



public class CurrentDailyModsDisplay : MonoBehaviour
{
    [SerializeField]
    private Transform container;

    [SerializeField]
    private DailyModeModifierDisplay prefab;

    private DailyModeController daily;

    private void Start()
    {
        daily = GameObjectSingleton<DailyModeController>.Instance;
        if (daily.Active == false)
        {
            this.container.gameObject.SetActive(false);
            return;
        }

        foreach (Transform transform in container)
        {
            Destroy(transform.gameObject);
        }
        
        foreach (var modifier in daily.CurrentDailyModeInformation.DailyModifiers)
        {
            var display = Instantiate(prefab, container);
            display.Apply(modifier);
        }
    }
}
