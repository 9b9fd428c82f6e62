using System;
using UnityEngine;

/// <summary>
/// Keeps the one usable that is armed and waits for a world click, and knows the basic heal and
/// airstrike usables of the scene.
/// </summary>
public class UsableManager : MonoBehaviour
{
    [SerializeField] private ClickerUsable healUsable;
    [SerializeField] private Usable airstrikeUsable;

    private readonly int cancelButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UICancel);

    private WorldMouseClicker mouseClicker;
    private InputInformation inputInformation;
    private Usable currentActiveUsable;

    public event Action ActiveUsableChanged;
    public event Action UsableDeselected;

    public ClickerUsable HealUsable => healUsable;

    public Usable AirstrikeUsable => airstrikeUsable;

    public Usable CurrentActiveUsable => currentActiveUsable;

    private void Start()
    {
        mouseClicker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorldMouseClicker>();
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
    }

    /// <summary>
    /// Arms the usable; selecting the armed usable again disarms it.
    /// </summary>
    public void ActivateUsable(Usable usable)
    {
        if (usable == null || usable == currentActiveUsable)
        {
            DeactivateAllUsables();
            return;
        }

        if (currentActiveUsable != null)
        {
            currentActiveUsable.WasUsed -= OnActiveUsableUsed;
        }

        currentActiveUsable = usable;
        currentActiveUsable.WasUsed += OnActiveUsableUsed;
        ActiveUsableChanged?.Invoke();
    }

    public void DeactivateAllUsables()
    {
        foreach (var toggleGroup in FindObjectsOfType<UsablesToggleGroup>())
        {
            toggleGroup.GetToggleGroup()?.SetAllTogglesOff();
        }

        if (currentActiveUsable == null)
        {
            return;
        }

        currentActiveUsable.WasUsed -= OnActiveUsableUsed;
        currentActiveUsable = null;
        UsableDeselected?.Invoke();
    }

    private void OnActiveUsableUsed(Usable usable)
    {
        // An armed usable fires once and then has to be selected again.
        DeactivateAllUsables();
    }

    private void Update()
    {
        if (currentActiveUsable == null)
        {
            return;
        }

        if (inputInformation != null && inputInformation.GetButtonDown(cancelButton))
        {
            DeactivateAllUsables();
            return;
        }

        // Clicker usables with their own input type fire themselves; the others wait for any click.
        if (!(currentActiveUsable is ClickerUsable clicker) || clicker.InputType != ClickerInputType.None)
        {
            return;
        }

        if (mouseClicker != null && mouseClicker.TryGetWorldPosition(out Vector3 position, ClickerInputType.Any))
        {
            clicker.ForceClick(position);
        }
    }

    private void OnDestroy()
    {
        if (currentActiveUsable != null)
        {
            currentActiveUsable.WasUsed -= OnActiveUsableUsed;
        }
    }
}
