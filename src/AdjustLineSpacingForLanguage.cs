/*
 * When the current I2 Localization language is one of the configured ones, sets the TMP text's
 * line spacing once at start and adds extra top margin.
 */
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;

public class AdjustLineSpacingForLanguage : MonoBehaviour {
    [SerializeField] string[] targetLanguages;
    [SerializeField] int targetLineSpacing;
    [SerializeField] int additionalTopPadding = 2;

    TMP_Text textField;
    
    void Start() {
        string currentLanguage = LocalizationManager.CurrentLanguage;
        if (targetLanguages.Contains(currentLanguage)) {
            textField = GetComponent<TMP_Text>();
            textField.lineSpacing = targetLineSpacing;
            Vector4 margin = textField.margin;
            // In TMP's margin vector, y is the top margin.
            margin.y += additionalTopPadding;
            textField.margin = margin;
        }
    }
}
