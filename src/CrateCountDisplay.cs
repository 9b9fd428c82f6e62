/*
 * Keeps a UI text showing how many loot crates the crate manager holds. It refreshes on start, on
 * enable, and whenever the manager reports a crate added or removed.
 */
using System.Linq;
using BitStrap;
using PS.Games.CrateSystem;
using UnityEngine;
using UnityEngine.UI;

public class CrateCountDisplay : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private LootCrateManager crateManager;

    private void Start()
    {
        crateManager = LootCrateManager.FindInstance();

        if (crateManager != null)
        {
            crateManager.CrateAdded += OnCrateAdded;
            crateManager.CrateRemoved += OnCrateRemoved;
        }
        // Refreshes once right away. The crate argument is ignored, so passing null just reuses
        // the added handler as a plain refresh routine.
        OnCrateAdded(null);
    }

    private void OnCrateRemoved(LootCrateInstance lootCrateInstance)
    {
        OnCrateAdded(null);
    }

    private void OnEnable()
    {
        // Unity calls OnEnable before Start, so on the first enable crateManager is still null and
        // this call changes nothing.
        OnCrateAdded(null);
    }

    private void OnDestroy()
    {
        if (crateManager != null)
        {
            crateManager.CrateAdded -= OnCrateAdded;
            crateManager.CrateRemoved -= OnCrateRemoved;
        }
    }

    private void OnCrateAdded(LootCrateInstance lootCrateInstance)
    {
        if (crateManager != null)
        {
            text.text = string.Format(Loca.Get("Crates/unopened"), crateManager.LootCrates.Count());
        }
    }
}
