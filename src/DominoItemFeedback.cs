/*
 * Mirrors a DominoItemLogic's stack count in a bar feedback element. The first nonzero count
 * places a bar with the item icon through ItemFeedbackManager, and later counts update its "x{n}"
 * text. A count of zero or a won wave removes the bar. Activation events record whether an upgrade
 * is in use, which shows the upgrade icon only when a bar is created. Events are subscribed in
 * Start and released in OnDestroy.
 */
using UnityEngine;

public class DominoItemFeedback : MonoBehaviour
{
    [SerializeField]
    private BaseItemDefinition itemRef;

    private DominoItemLogic domino;
    private RAGameManager gameManager;

    private BarItemFeedback dominoFeedback;
    private ItemFeedbackManager itemFeedbackManager;

    private bool usingUpgrade;

    private void Start()
    {
        domino = GetComponent<DominoItemLogic>();
        domino.StacksUpdated += UpdateStacks;
        domino.DominoActivated += DominoActivated;
        domino.DominoDeactivated += DominoDeactivated;

        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWon += WaveWon;
    }

    private void OnDestroy()
    {
        if (domino != null)
        {
            domino.StacksUpdated -= UpdateStacks;
            domino.DominoActivated -= DominoActivated;
            domino.DominoDeactivated -= DominoDeactivated;
        }
        if (gameManager != null)
        {
            gameManager.WaveWon -= WaveWon;
        }
    }

    private void DominoActivated(bool upgrade)
    {
        usingUpgrade = upgrade;

    }

    private void DominoDeactivated()
    {
        usingUpgrade = false;
    }

    /// <summary>
    /// Fetches the feedback manager lazily, on the first update or removal, and keeps it
    /// afterwards.
    /// </summary>
    private void GetReferences()
    {
        if (itemFeedbackManager == null)
        {
            itemFeedbackManager = SingletonLookup.Instance.InstanceOfType<ItemFeedbackManager>();
        }
    }

    private void WaveWon(int wave)
    {
        UpdateStacks(0);
    }

    private void UpdateStacks(int stacks)
    {
        if (stacks == 0)
        {
            RemoveFeedback();
            return;
        }

        GetReferences();

        if (dominoFeedback == null)
        {
            // The "as" cast yields null if the placed feedback is not a BarItemFeedback.
            dominoFeedback = itemFeedbackManager.PlaceBarFeedback(itemRef.Icon) as BarItemFeedback;
            dominoFeedback.SetTextFieldActive(true);
            // The upgrade flag is read only here, so a change while the bar exists is not
            // reflected until the bar is recreated.
            dominoFeedback.SetUpgradeIconActive(usingUpgrade);
        }

        dominoFeedback.SetText($"x{stacks}");
    }

    private void RemoveFeedback()
    {
        GetReferences();

        if (dominoFeedback != null)
        {
            itemFeedbackManager.RemoveBarFeedback(dominoFeedback);
        }

        // Clearing the reference makes the next nonzero count place a fresh bar.
        dominoFeedback = null;
    }
}
