/*
 * Polls the upgrade button every frame and calls TryUpgrade only when three conditions hold: a
 * subclass reports a selected item, the GUI is in its Base state, and the subclass allows
 * upgrading. The singletons are fetched in Start, so subclasses that override Start or Update must
 * call the base versions.
 */
using UnityEngine;

public abstract class AbstractUpgrader : MonoBehaviour
{
    private InputInformation inputInformation;
    private GUIStateManager guiStateManager;

    protected int defaultUpgradeButtonCode = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UpgradeBaseItem);

    protected abstract bool hasItemSelected { get; }

    protected abstract bool allowedToUpgrade { get; }

    protected virtual int upgradeButton => defaultUpgradeButtonCode;

    protected virtual void Start()
    {
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
    }

    protected virtual void Update()
    {
        if (!hasItemSelected) return;

        if (inputInformation.GetButtonDown(upgradeButton))
        {
            HandleUpgradePressed();
        }
    }

    /// <summary>
    /// Public entry points such as on-screen buttons can share these guards through this method,
    /// since it only checks state and does not read input.
    /// </summary>
    protected void HandleUpgradePressed()
    {
        if (guiStateManager.CurrentState != GUIState.Base) return;
        if (!allowedToUpgrade) return;
        
        TryUpgrade();
    }

    public abstract void TryUpgrade();
}
