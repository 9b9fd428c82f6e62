/*
 * Binds one toggle to a run specialization and keeps its look in step with it. SetSpecialization
 * sets the group, the lock state, the color and the progress bar. Switching the toggle on reports
 * it to the parent MetaTreePanel as its selected toggle and makes the specialization current in
 * the RunSpecializationSelection singleton.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One specialization tab above the meta tree: switching it on makes its specialization the
/// current one; locked specializations cannot be picked.
/// </summary>
public class MetaTreePathToggle : MonoBehaviour
{
    [SerializeField] private Toggle myToggle;
    [SerializeField] private Image colorField;
    [SerializeField] private GameObject lockedObject;
    [SerializeField] private RunSpecializationProgressBar progressBar;

    private RunSpecialization specialization;
    private MetaTreePanel metaTreePanel;

    public Toggle MyToggle => myToggle;

    public RunSpecialization Specialization => specialization;

    /// <summary>
    /// Applied in Start, after the panel finished spawning all toggles.
    /// </summary>
    public bool StartIsOn { get; set; }

    public int Index { get; set; }

    private void Awake()
    {
        // Every change of isOn passes through OnValueChanged, including those made by Start and
        // SelectToggle.
        myToggle.onValueChanged.AddListener(OnValueChanged);
    }

    private void Start()
    {
        metaTreePanel = GetComponentInParent<MetaTreePanel>();
        if (StartIsOn)
        {
            // Raises OnValueChanged, which marks this toggle as the panel's selected one.
            myToggle.isOn = true;
        }
    }

    private void OnDestroy()
    {
        myToggle.onValueChanged.RemoveListener(OnValueChanged);
    }

    public void SetSpecialization(RunSpecialization runSpecialization, ToggleGroup toggleGroup)
    {
        specialization = runSpecialization;
        // Set without notify, so binding a toggle neither selects it nor changes the current
        // specialization.
        myToggle.SetIsOnWithoutNotify(false);
        myToggle.group = toggleGroup;

        bool unlocked = runSpecialization.IsUnlocked;
        myToggle.interactable = unlocked;
        if (lockedObject != null)
        {
            lockedObject.SetActive(!unlocked);
        }

        if (colorField != null)
        {
            colorField.color = runSpecialization.SpecializationColor;
        }

        if (progressBar != null)
        {
            progressBar.SetRunSpecialization(runSpecialization);
        }
    }

    public void SelectToggle()
    {
        myToggle.isOn = true;
        myToggle.Select();
    }

    private void OnValueChanged(bool isOn)
    {
        // In a toggle group, switching another toggle on sends false to this one, so only the
        // newly selected toggle acts.
        if (!isOn || specialization == null)
        {
            return;
        }

        if (metaTreePanel == null)
        {
            // isOn can change before Start has cached the panel, for example when SelectToggle is
            // called right after spawning, so the panel is looked up here too.
            metaTreePanel = GetComponentInParent<MetaTreePanel>();
        }

        if (metaTreePanel != null)
        {
            metaTreePanel.SelectedToggle = this;
        }

        GameObjectSingleton<RunSpecializationSelection>.Instance.ChangeSpecilization(specialization);
    }
}
