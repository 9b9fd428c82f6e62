using UnityEngine;

/// <summary>
/// Turns a loot click on the map into looting: the loot under the pointer is taken, or for a
/// progress lootable the nearest free survivor is sent (a second click cancels the order).
/// </summary>
public class CurrencyLooter : MonoBehaviour
{
    [SerializeField] private float clickRadius = 0.3f;
    [SerializeField] private LayerMask lootMask = ~0;
    [SerializeField] private ClickerInputType inputType = ClickerInputType.LootButton;

    private WorldMouseClicker mouseClicker;
    private RAGameManager gameManager;

    private void Start()
    {
        mouseClicker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorldMouseClicker>();
        gameManager = RAGameManager.FindInstance();
    }

    private void Update()
    {
        if (mouseClicker == null || gameManager == null || !gameManager.WaveInfo.IsWaveRunning)
        {
            return;
        }

        if (!mouseClicker.TryGetWorldPosition(out Vector3 worldPosition, inputType))
        {
            return;
        }

        ClickToLootCurrency(worldPosition);
    }

    /// <summary>
    /// The nearest unlooted loot within the click radius that the player may loot, or null.
    /// </summary>
    public AbstractCurrencyLoot LootAtPosition(Vector3 worldPosition)
    {
        AbstractCurrencyLoot nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (var hit in Physics2D.OverlapCircleAll(worldPosition, clickRadius, lootMask))
        {
            var loot = hit.GetComponentInParent<AbstractCurrencyLoot>();
            if (loot == null || loot.WasLootet || !loot.isActiveAndEnabled)
            {
                continue;
            }

            if (loot is IPlayerLootBlock block && block.IsBlockedForPlayer)
            {
                continue;
            }

            float distance = ((Vector2)(loot.transform.position - worldPosition)).sqrMagnitude;
            if (distance < nearestDistance)
            {
                nearest = loot;
                nearestDistance = distance;
            }
        }

        return nearest;
    }

    public void ClickToLootCurrency(Vector3 worldPosition)
    {
        var loot = LootAtPosition(worldPosition);
        if (loot == null)
        {
            return;
        }

        loot.Loot(null);
    }
}
