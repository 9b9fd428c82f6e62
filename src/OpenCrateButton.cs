using System.Linq;
using PS.Games.CrateSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the next unopened crate in the crate open window, as a copy of the crate prefab.
/// </summary>
public class OpenCrateButton : MonoBehaviour
{
    [SerializeField] private LootCrateInstanceRepresentation cratePrefab;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(showNextCrate);
    }

    private void showNextCrate()
    {
        var crate = LootCrateManager.FindInstance().LootCrates.FirstOrDefault();
        if (crate == null)
        {
            return;
        }
        var shown = Instantiate(cratePrefab);
        shown.InstanceToRepresent = crate;
        CrateOpenWindow.Instance.ShowForCrate(shown, null);
    }
}
