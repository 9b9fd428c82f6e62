/*
 * Shows bar feedback icons while a sibling CalculatorItemLogic is active and keeps their text
 * current. Activation creates a base bar entry, plus an upgrade entry when asked. It also enables
 * the component, so Update rewrites both texts each frame from the description providers.
 * Deactivation or a won wave removes the entries and disables the component again. Start
 * subscribes to the calculator and game manager events and disables Update until the first
 * activation.
 */
using UnityEngine;

public class CalculatorItemFeedback : MonoBehaviour {

    [SerializeField]
    private BaseItemDefinition itemRef;

    [SerializeField]
    private AbstractDescriptionProvider calcDescription;

    [SerializeField]
    private AbstractDescriptionProvider calcUpgradeDescription;

    private CalculatorItemLogic calculator;
    private RAGameManager gameManager;
    private BarItemFeedback calcFeedback;
    private BarItemFeedback calcUpgradeFeedback;
    
    private ItemFeedbackManager itemFeedbackManager;

    // Start is called before the first frame update
    void Start() {
        calculator = GetComponent<CalculatorItemLogic>();
        calculator.CalcActivated += CalculatorActivated;
        calculator.CalcDeactivated += CalculatorDeactivated;
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWon += WaveWon;
        enabled = false;
    }

    private void OnDestroy() {
        if (calculator != null) {
            calculator.CalcActivated -= CalculatorActivated;
            calculator.CalcDeactivated -= CalculatorDeactivated;
        }

        if (gameManager != null) {
            gameManager.WaveWon -= WaveWon;
        }
    }

    private void WaveWon(int wave) {
        // A won wave clears the feedback the same way as the calculator's own deactivation.
        CalculatorDeactivated();
    }

    private void CalculatorActivated(bool useUpgrade) {
        enabled = true;
        if (itemFeedbackManager == null) {
            itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
        }
        
        // The null checks make repeated activations reuse existing entries instead of placing
        // duplicates; an upgrade entry can still be added on a later activation.
        if (calcFeedback == null) {
            calcFeedback = itemFeedbackManager.PlaceBarFeedback(itemRef.Icon) as BarItemFeedback;
            calcFeedback.SetTextFieldActive(true);
        }

        if (useUpgrade && calcUpgradeFeedback == null) {
            calcUpgradeFeedback = itemFeedbackManager.PlaceBarFeedback(itemRef.Icon) as BarItemFeedback;
            calcUpgradeFeedback.SetTextFieldActive(true);
            calcUpgradeFeedback.SetUpgradeIconActive(true);
        }
    }

    private void CalculatorDeactivated() {
        enabled = false;
        // Looked up here too, since a won wave can deactivate before any activation has fetched
        // the manager.
        if (itemFeedbackManager == null) {
            itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
        }
        if (calcFeedback != null) {
            itemFeedbackManager.RemoveBarFeedback(calcFeedback);
        }
        if (calcUpgradeFeedback != null) {
            itemFeedbackManager.RemoveBarFeedback(calcUpgradeFeedback);
        }
        // Cleared so the next activation places fresh entries.
        calcFeedback = null;
        calcUpgradeFeedback = null;
    }

    // Update is called once per frame
    void Update() {
        if (calcFeedback != null) {
            calcFeedback.SetText(calcDescription.Description);
        }
        if (calcUpgradeFeedback != null) {
            calcUpgradeFeedback.SetText(calcUpgradeDescription.Description);
        }
    }
}
