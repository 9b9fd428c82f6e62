/*
 * Menu icon for one difficulty that stays locked until some run specialization reaches
 * neededUserLevel. Once unlocked, choosing it stores the difficulty in DifficultySelectionState
 * and passes control to DifficultyUI.StartButtonClick. Highlighting the icon points the panel's
 * pointer at pointPivot.
 */
using BitStrap;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DifficultySelector : AbstractSelectableIcon
{
    [SerializeField]
    private Difficulty difficultyToSelect;

    [SerializeField]
    private GameObject lockState;

    [SerializeField]
    private TextMeshProUGUI lockText;

    private Button myButton;

    [SerializeField]
    private int neededUserLevel;

    [SerializeField]
    private RunSpecializationList runSpecializationList;

    private DifficultyUI difficultyUI;

    [SerializeField]
    private RectTransform pointPivot;

    /// <summary>
    /// Unlocked when any specialization's CurrentLevel is at least neededUserLevel, so levels 3 and
    /// 7 against a needed level of 5 unlock it. An empty list stays locked, because All returns
    /// true when there are no items.
    /// </summary>
    public bool IsUnlocked => !runSpecializationList.Objects<RunSpecialization>().All(r => r.CurrentLevel < neededUserLevel);

    void Start()
    {
        myButton = GetComponent<Button>();
        difficultyUI = GetComponentInParent<DifficultyUI>();

        if (!IsUnlocked)
        {
            lockState.SetActive(true);
            myButton.interactable = false;
            // Only the needed level number is shown in the lock text.
            lockText.text = $" {neededUserLevel}".ToUpper();
            return;
        }
        else
        {
            lockState.SetActive(false);
        }
    }

    public void selectDifficulty()
    {
        if (!IsUnlocked)
        {
            return;
        }

        GameObjectSingleton<DifficultySelectionState>.Instance.ChangeDifficulty(difficultyToSelect);
        difficultyUI.StartButtonClick();
    }

    public override void Select() { }
    public override void Highlight() => difficultyUI.SelectButton(pointPivot);
    public override void Deselect() => difficultyUI.DeSelectButton(pointPivot);
}
