/*
 * Shows the owning character's health as a filled, color-coded bar and a whole-number label,
 * redrawn whenever the character's health changes. It subscribes in Start and unsubscribes in
 * OnDestroy.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CharacterOnScreenInformation : MonoBehaviour
{
    private Character character;

    [SerializeField] private Image panel;
    
    [SerializeField] private TextMeshProUGUI text;

    [SerializeField] private HealthThresholdGroup healthThresholdGroup;

    private void Start()
    {
        Setup(GetComponent<CharacterBehaviour>().Character);
    }

    private void OnDestroy()
    {
        character.Stats.HealthChanged -= UpdateHealth;
    }

    private void Setup(Character character)
    {
        this.character = character;
        character.Stats.HealthChanged += UpdateHealth;

        // Draws once immediately; the arguments do not matter, because UpdateHealth reads the
        // current values from the stats.
        UpdateHealth(character.Stats.CurrentHealth, character.Stats.CurrentHealth);
    }

    public void UpdateHealth(float old, float curr)
    {
        var c = character.Stats.CurrentHealth;
        var max = character.Stats.MaxHealth;
        var perc = c / max;
        panel.fillAmount = perc;
        // The cast truncates, so 12.9 shows as 12.
        text.text = ((int)c).ToString();
        panel.color = healthThresholdGroup.GetColor(perc);
    }
}
