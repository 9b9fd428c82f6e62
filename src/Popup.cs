using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The one modal prompt of a scene: a title, a text, a cost if any and a confirm and a cancel button. Confirming
/// runs the callback given to ShowPrompt, cancelling the custom cancel action if one was set; both
/// close the prompt. Without a confirm text only the cancel (close) button shows.
/// </summary>
public class Popup : AbstractExpandablePanelWithBackground
{
    public const string defaultCloseMessage = "interface/close";
    private const string defaultConfirmMessage = "interface/yes";
    private const string defaultCancelMessage = "interface/no";

    public static Popup Instance => GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<Popup>();

    [SerializeField]
    private TextMeshProUGUI titleField;
    [SerializeField]
    private TextMeshProUGUI descriptionField;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private TextMeshProUGUI confirmField;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private TextMeshProUGUI cancelField;
    [SerializeField]
    private GameObject costObject;
    [SerializeField]
    private TextMeshProUGUI costField;

    private Action confirmCallback;
    private Action customCancelAction;

    public bool PromptIsVisible => IsExpanded;

    public string Title { get; private set; }
    public string Description { get; private set; }
    public string ConfirmText { get; private set; }
    public string CancelText { get; private set; }
    public float Cost { get; private set; }

    private void Awake()
    {
        if (confirmButton != null)
        {
            confirmButton.onClick.AddListener(Confirm);
        }
        if (cancelButton != null)
        {
            cancelButton.onClick.AddListener(Cancel);
        }
    }

    public void SetText(string title, string description, bool useLocalization = true)
    {
        SetText(title, description, defaultConfirmMessage, defaultCancelMessage, useLocalization);
    }

    public void SetText(string title, string description, string confirm, string cancel, bool useLocalization = true)
    {
        Title = Localize(title, useLocalization);
        Description = Localize(description, useLocalization);
        // The button texts are always keys.
        ConfirmText = Localize(confirm, true);
        CancelText = Localize(cancel, true);

        if (titleField != null)
        {
            titleField.text = Title;
        }
        if (descriptionField != null)
        {
            descriptionField.text = Description;
        }
        if (confirmField != null)
        {
            confirmField.text = ConfirmText;
        }
        if (cancelField != null)
        {
            cancelField.text = CancelText;
        }
        if (confirmButton != null)
        {
            confirmButton.gameObject.SetActive(!string.IsNullOrEmpty(ConfirmText));
        }
        if (cancelButton != null)
        {
            cancelButton.gameObject.SetActive(!string.IsNullOrEmpty(CancelText));
        }
    }

    private static string Localize(string text, bool useLocalization)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        return useLocalization ? Loca.Get(text) : text;
    }

    /// <summary>
    /// Runs once, on the next cancel of the prompt shown next.
    /// </summary>
    public void SetCustomCancelAction(Action cancelAction)
    {
        customCancelAction = cancelAction;
    }

    /// <summary>
    /// A cost above zero is shown with the prompt, e.g. the scrap an unlock or upgrade takes.
    /// </summary>
    public void ShowPrompt(Action onConfirm = null, float cost = 0f)
    {
        confirmCallback = onConfirm;
        Cost = cost;
        if (costField != null)
        {
            costField.text = Mathf.RoundToInt(cost).ToString();
        }
        if (costObject != null)
        {
            costObject.SetActive(cost > 0f);
        }
        Open();
    }

    private void Open()
    {
        ShowPanel();
        Button toSelect = confirmButton != null && confirmButton.gameObject.activeSelf ? confirmButton : cancelButton;
        if (toSelect != null && EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(toSelect.gameObject);
        }
    }

    public void Confirm()
    {
        if (!IsExpanded)
        {
            return;
        }
        Action callback = confirmCallback;
        Close();
        callback?.Invoke();
    }

    public void Cancel()
    {
        if (!IsExpanded)
        {
            return;
        }
        Action cancelAction = customCancelAction;
        Close();
        cancelAction?.Invoke();
    }

    private void Close()
    {
        confirmCallback = null;
        customCancelAction = null;
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
        HidePanel();
    }
}
