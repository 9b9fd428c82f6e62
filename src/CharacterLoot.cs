/*
 * Tracks currency that flows through this character's LootSack. Each added ScrapItem is added to
 * TemporaryCharacterLoot (parts only) and to the shared GameBalance.TemporaryBalance (parts, food
 * and tools), and each dropped item is subtracted the same way. The per-character tally resets
 * when the game manager begins preparing a wave, but that reset does not touch the shared balance.
 * Subscriptions made in Start are removed in OnDestroy.
 */
using System;
using UnityEngine;

public class CharacterLoot : MonoBehaviour
{
    private GameBalance gameBalance;
    private RAGameManager gameManager;
    [SerializeField] private LootSack lootSack;

    public GameBalance.GameEconomyAmount TemporaryCharacterLoot;

    public event Action<GameObject, GameBalance.GameEconomyAmount> AddedCurrency;

    private void Start()
    {
        gameBalance = GameBalance.Instance;
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave += OnBeginPrepareWave;
        }

        if (lootSack == null)
        {
            return;
        }

        lootSack.AddedLoot += TryAddAmount;
        lootSack.DroppedLoot += TryDeleteAmount;
    }

    private void TryAddAmount(GameObject currencyItem)
    {
        // Items without a ScrapItem are ignored and raise no AddedCurrency.
        if (!currencyItem.TryGetComponent(out ScrapItem scrapItem)) return;

        var amount = scrapItem.CurrencyAmount;
        TemporaryCharacterLoot.Parts += amount.Parts;

        // The balance is changed as a local and assigned back, which is needed for the change to
        // take effect if the amount type is a struct.
        var temporaryBalance = gameBalance.TemporaryBalance;
        temporaryBalance.Parts += amount.Parts;
        temporaryBalance.Food += amount.Food;
        temporaryBalance.Tools += amount.Tools;
        gameBalance.TemporaryBalance = temporaryBalance;

        AddedCurrency?.Invoke(currencyItem, amount);
    }

    private void TryDeleteAmount(GameObject currencyItem)
    {
        // An item without a ScrapItem falls back to the default amount. Dropping raises no event.
        var amount = currencyItem.GetComponent<ScrapItem>()?.CurrencyAmount ?? default;
        TemporaryCharacterLoot.Parts -= amount.Parts;

        var temporaryBalance = gameBalance.TemporaryBalance;
        temporaryBalance.Parts -= amount.Parts;
        temporaryBalance.Food -= amount.Food;
        temporaryBalance.Tools -= amount.Tools;
        gameBalance.TemporaryBalance = temporaryBalance;
    }

    private void OnBeginPrepareWave(int waveNumber)
    {
        TemporaryCharacterLoot = default;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave -= OnBeginPrepareWave;
        }

        if (lootSack != null)
        {
            lootSack.AddedLoot -= TryAddAmount;
            lootSack.DroppedLoot -= TryDeleteAmount;
        }
    }
}
