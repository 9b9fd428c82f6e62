using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item's icon shown briefly as feedback, with an optional text; placed by the
/// ItemFeedbackManager in the world or in the feedback bar.
/// </summary>
public class ItemFeedback : MonoBehaviour
{
    [SerializeField] private Image iconImage;
    [SerializeField] private SpriteRenderer iconRenderer;
    [SerializeField] private TMP_Text textField;

    public void SetIcon(Sprite icon)
    {
        if (iconImage != null)
        {
            iconImage.sprite = icon;
        }

        if (iconRenderer != null)
        {
            iconRenderer.sprite = icon;
        }
    }

    public void SetText(string text)
    {
        if (textField != null)
        {
            textField.text = text;
        }
    }

    /// <summary>
    /// The text starts hidden; feedbacks that count or add something turn it on.
    /// </summary>
    public void SetTextFieldActive(bool active)
    {
        if (textField != null)
        {
            textField.gameObject.SetActive(active);
        }
    }
}
