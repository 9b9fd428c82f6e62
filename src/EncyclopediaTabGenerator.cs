/*
 * Builds one toggle tab per panel category each time the encyclopedia panel opens, in category
 * order. While the panel is expanded, the left and right path buttons move the selection one tab
 * at a time. A tab's child index under content matches its category index, and selecting a tab
 * only sets its Toggle.isOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class EncyclopediaTabGenerator : MonoBehaviour
{
  [SerializeField] private Transform content;
  [SerializeField] private EncyclopediaCategoryTab tabPrefab;
  [SerializeField] private ToggleGroup toggleGroup;
  readonly int selectLeftPathButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.SelectLeftPath);
  readonly int selectRightPathButton = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.SelectRightPath);

  EncyclopediaPanel encyclopediaPanel;
  InputInformation inputInformation;

  private void Start()
  {
    inputInformation = GameObjectSingleton<InputInformation>.Instance;
    encyclopediaPanel = GetComponentInParent<EncyclopediaPanel>();
    // Subscribed in Start and removed in OnDestroy; the panel must be among this object's parents.
    encyclopediaPanel.OnOpenStateChanged += OnPanelOpened;
  }

  private void OnDestroy()
  {
    if (encyclopediaPanel != null) encyclopediaPanel.OnOpenStateChanged -= OnPanelOpened;
  }

  public void OnPanelOpened (bool open)
  {
    if (!open) return;
    // Destroy takes effect at the end of the frame, so until then content still holds the old tabs
    // alongside the new ones.
    foreach (Transform child in content)
    {
      Destroy(child.gameObject);
    }

    // Despite its name, isFirst stays false until the first tab has been switched on, so only that
    // tab starts on.
    bool isFirst = false;
    foreach (var category in encyclopediaPanel.Categories)
    {
      var tabInstance = Instantiate(tabPrefab, Vector3.zero, Quaternion.identity, content);
      tabInstance.SetCategory(category, toggleGroup);
      if (!isFirst)
      {
        tabInstance.GetComponent<Toggle>().isOn = true;
        isFirst = true;
      }
    }
  }

  void Update ()
  {
    if (!encyclopediaPanel.IsExpanded) return;
    // If both buttons are pressed in the same frame, left wins.
    bool leftPress = inputInformation.GetButtonDown(selectLeftPathButton, false);
    bool rightPress = inputInformation.GetButtonDown(selectRightPathButton, false);
    if (!leftPress && !rightPress) return;
    int curSelectedIndex = currentToggleIndex();
    int tabsCount = encyclopediaPanel.Categories.Count;
    if (leftPress)
    {
      if (curSelectedIndex > 0)
      {
        SelectToggle (curSelectedIndex-1);
      }
    } else if (rightPress)
    {
      // Stepping stops at either end instead of wrapping around.
      if (curSelectedIndex < tabsCount - 1)
      {
        SelectToggle (curSelectedIndex+1);
      }
    }
  }

  /// <summary>
  /// Returns the child index of the first toggle that is on, or 0 when none is on.
  /// </summary>
  int currentToggleIndex ()
  {
    for (int i = 0; i < content.childCount; i++)
    {
      var toggle = content.GetChild(i).GetComponent<Toggle>();
      if (toggle.isOn) return i;
    }

    return 0;
  }

  void SelectToggle (int index)
  {
    var toggle = content.GetChild(index).GetComponent<Toggle>();
    toggle.isOn = true;
  }
}
