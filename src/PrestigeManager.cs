/*
 * Holds the player's prestige level, keeps it in the encrypted save and announces each change.
 * TryUpgrade charges a parts cost that grows with the level. PrestigeMultiplicator supplies the
 * growth curves used here and by the prestige-based scaling classes.
 */
using System;
using PS.SaveX;
using UnityEngine;

public class PrestigeManager : MonoBehaviour, ICost, IPrestigeLevel
{
  public event Action<int> PrestigeLevelChanged;
  private int _currentPrestigeLevel;

  public int CurrentPrestigeLevel
  {
    get => _currentPrestigeLevel;
    // Every assignment, including the load in Start, writes the save and raises
    // PrestigeLevelChanged.
    private set
    {
      _currentPrestigeLevel = value;
      SaveFactory.CryptedSaveFile.SetInt(prestigeLevelKey, _currentPrestigeLevel);
      PrestigeLevelChanged?.Invoke(_currentPrestigeLevel);
    }
  }
  
  [SerializeField] private long basePartPriceForPrestige;

  private const string prestigeLevelKey = "prestige_level";
  
  /// <summary>
  /// Base price times ProgressFactor, rounded up, so at level 0 the cost equals the base.
  /// </summary>
  public GameBalance.GameEconomyAmount Cost => new GameBalance.GameEconomyAmount
  {
    Parts = (long) Math.Ceiling(basePartPriceForPrestige * PrestigeMultiplicator.ProgressFactor(CurrentPrestigeLevel))
  };

  public bool TryUpgrade()
  {
    if (!GameBalance.Instance.SufficientFunds(Cost))
    {
      return false;
    }
    
    // Runs only after the funds check; analytics then logs the amount ReduceAmount reports.
    var reducedAmount = GameBalance.Instance.ReduceAmount(Cost);

    GameAnalyticsHelper.Resource(
        GAResourceFlowType.Sink,
        "parts",
        reducedAmount.Parts,
        "prestige",
        "button"
    );
    
    ActivateNextPrestige();
    return true;
  }

  public static PrestigeManager FindInstance()
  {
    return FindObjectOfType<PrestigeManager>();
  }

  private void Start()
  {
    CurrentPrestigeLevel = SaveFactory.CryptedSaveFile.GetInt(prestigeLevelKey, 0);
  }

  public void ActivateNextPrestige()
  {
    CurrentPrestigeLevel++;
  }
}

public static class PrestigeMultiplicator
{
  public static float Factor(int prestigeLevel)
  {
    return prestigeLevel + Mathf.Pow(1.2f, prestigeLevel * 2);
  }

  public static float ProgressFactor(int prestigeLevel)
  {
    // Integer division makes the multiplier 1 for levels 0 to 3 and 2 at level 4, so
    // ProgressFactor(4) is about 8.3 × 2 = 16.6.
    return Factor(prestigeLevel) * Mathf.Max(prestigeLevel / 2, 1);
  }
}
