/*
 * Shows a number of scene objects in proportion to one balance (parts, food or tools) while the
 * GUI is in the Base state. Each GUI state change first drops every balance subscription. Entering
 * Base then subscribes to the chosen balance and sets the objects instantly, and later balance
 * changes animate objects in or out. OnDestroy removes both the balance and the state
 * subscriptions.
 */
using UnityEngine;
using DG.Tweening;

public class BaseCurrencyRepresentation : MonoBehaviour
{
  [SerializeField] private CurrencyType currencyType;

  [System.Serializable]
  enum CurrencyType
  {
    Parts,
    Food,
    Tools
  }

  [SerializeField] private int maxAmount;
  [SerializeField] private Ease appearEase;
  [SerializeField] private Ease hideEase;
  [SerializeField] private float transitionDuration;

  [SerializeField] private GameObject[] objects;

  private GUIStateManager guiStateManager;
  private GameBalance gameBalance;

  void Start()
  {
    gameBalance = GameBalance.Instance;
    guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
    guiStateManager.OnStateChange += OnGuistateChange;
    OnGuistateChange(guiStateManager.CurrentState);
  }

  private void OnGuistateChange(GUIState state)
  {
    // Removing all three handlers first keeps at most one subscription, however often Base is
    // re-entered.
    CleanUpListeners();
    if (state == GUIState.Base)
    {

      switch (currencyType)
      {
        case CurrencyType.Food:
          gameBalance.FoodBalance.BalanceChanged += OnBalanceChanged;
          UpdateRepresentation(gameBalance.FoodBalance.Amount, true);
          break;
        case CurrencyType.Parts:
          gameBalance.PartsBalance.BalanceChanged += OnBalanceChanged;
          UpdateRepresentation(gameBalance.PartsBalance.Amount, true);
          break;
        case CurrencyType.Tools:
          gameBalance.ToolBalance.BalanceChanged += OnBalanceChanged;
          UpdateRepresentation(gameBalance.ToolBalance.Amount, true);
          break;
      }

    }
  }
  void OnDestroy()
  {
    CleanUpListeners();
    if (guiStateManager != null)
      guiStateManager.OnStateChange -= OnGuistateChange;
  }

  private void CleanUpListeners()
  {
    if (gameBalance != null)
    {
      gameBalance.FoodBalance.BalanceChanged -= OnBalanceChanged;
      gameBalance.PartsBalance.BalanceChanged -= OnBalanceChanged;
      gameBalance.ToolBalance.BalanceChanged -= OnBalanceChanged;
    }
  }

  private void OnBalanceChanged(float balance)
  {
    UpdateRepresentation(balance, false);
  }

  private void UpdateRepresentation(float balance, bool instant)
  {
    // Example: a balance of 30 with maxAmount 100 and 10 objects shows RoundToInt(3) = 3 objects.
    // Balances above maxAmount clamp to all objects, and negative balances clamp to none.
    var percentage = balance / maxAmount;

    var objectsToDisplay = Mathf.RoundToInt(Mathf.Clamp(objects.Length * percentage, 0, objects.Length));
    float duration = instant ? 0f : transitionDuration;
    for (int i = 0; i < objects.Length; i++)
    {
      var active = i < objectsToDisplay;
      var currentState = objects[i].activeInHierarchy;
      // Only objects whose active state differs from the target are tweened; objects already
      // matching are left alone.
      if (active && !currentState)
      {
        objects[i].SetActive(true);
        objects[i].transform.DOScale(Vector3.one, duration).SetEase(appearEase);
      }
      else if (!active & currentState)
      {
        var item = objects[i];
        // The object is deactivated only when the shrink finishes, and the local copy gives the
        // closure its own object.
        item.transform.DOScale(Vector3.zero, duration).SetEase(hideEase).OnComplete(() => { item.SetActive(false); });
      }
    }
  }
}
