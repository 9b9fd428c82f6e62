using UnityEngine;

/// <summary>
/// Button on a survivor portrait that heals that survivor with the heal power; with a controller
/// the selected portrait's button is marked ready.
/// </summary>
public class PortraitHealButton : MonoBehaviour
{
    [SerializeField] private GameObject readyIndicator;

    private CharacterPortrait portrait;
    private SurvivorHealer healer;
    private ClickerUsable healUsable;

    public bool IsReady { get; private set; }

    private void Awake()
    {
        portrait = GetComponentInParent<CharacterPortrait>();
        SetNotReady();
    }

    public void SetReady()
    {
        IsReady = true;
        if (readyIndicator != null)
        {
            readyIndicator.SetActive(true);
        }
    }

    public void SetNotReady()
    {
        IsReady = false;
        if (readyIndicator != null)
        {
            readyIndicator.SetActive(false);
        }
    }

    /// <summary>
    /// Forces the heal power onto this portrait's survivor; the power's own energy and position
    /// checks still apply.
    /// </summary>
    public void Heal()
    {
        CharacterBehaviour character = portrait != null ? portrait.CharacterReference : null;
        if (character == null || character.IsCompletelyDamaged)
        {
            return;
        }

        if (healer == null)
        {
            healer = FindObjectOfType<SurvivorHealer>();
            healUsable = healer != null ? healer.GetComponentInChildren<ClickerUsable>() : null;
        }

        if (healer == null || healUsable == null)
        {
            return;
        }

        healer.ForcedNextTarget = character;
        healUsable.ForceClick(character.OnGridPosition);
        // A heal that did not happen must not redirect the next one.
        healer.ForcedNextTarget = null;
    }
}
