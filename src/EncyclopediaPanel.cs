/*
 * Shows the encyclopedia as a two-page book of pooled icons and pages through each category two
 * grid pages at a time. Picking a category or sub-page sets pageStartingIndex and nextTurnType.
 * CleanUpAllChildren then copies the live left and right pages onto the old pages, and
 * PopulationRoutine triggers the turn animation and refills the live pages. Each page owns a pool
 * built once in Awake, and NextPoolIndex counts the icons in use. Skin categories add a trailing
 * slot for a skin-code button. Unlock states are read from the persistency asset, and a save is
 * scheduled on every close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class EncyclopediaPanel : AbstractFadingInventoryPanel
{
  [SerializeField] private EncyclopediaPersistency persistency;
  [SerializeField] private SaveGameManager saveGameManager;
  private const string selectLeftPathButton = "SelectLeftPath";
  private const string selectRightPathButton = "SelectRightPath";
  /// <summary>
  /// List order sets the tab order and the turn direction, and the first entry opens on OpenPanel;
  /// Awake takes a Max over this list, so it must not be empty.
  /// </summary>
  [SerializeField] private List<EncyclopediaCategory> categories;
  [SerializeField] private TextMeshProUGUI TitleField;
  [SerializeField] private TextMeshProUGUI unlockedAmountField;
  public List<EncyclopediaCategory> Categories {get { return categories;}}

  [SerializeField] private Animator animator;
  private enum TurnType {None, Forward, Backward}
  /// <summary>
  /// Set before each repopulation and read once by PopulationRoutine; None plays no page-turn
  /// trigger.
  /// </summary>
  private TurnType nextTurnType;
  readonly int animIdTurn = Animator.StringToHash("turnforward");
  readonly int animIdTurnBack = Animator.StringToHash("turnbackward");

  [Header("Pages")]
  [SerializeField] private EncyclopediaPageContent leftPage;
  [SerializeField] private EncyclopediaPageContent rightPage;
  /// <summary>
  /// The old pages receive copies of what the live pages showed, via TransferPageContent during
  /// cleanup.
  /// </summary>
  [SerializeField] private EncyclopediaPageContent oldLeftPage;
  [SerializeField] private EncyclopediaPageContent oldRightPage;

  /// <summary>
  /// One book page: a grid container with a fixed pool of icons, where NextPoolIndex is how many of
  /// them are handed out; ReturnAllInstances frees them all by resetting the index, and
  /// DeactivateUnusedInstances hides the rest.
  /// </summary>
  [Serializable]
  public class EncyclopediaPageContent
  {
    public Transform container;
    public GridLayoutGroup grid;
    public List<EncyclopediaIcon> pool {get; set;}
    public int NextPoolIndex {get; set;}

    public void CleanUpOldInstances ()
    {
      // Clears children placed under the container before the pool is built, so the pool holds
      // only instances created by CreateReusableInstance.
      foreach (Transform child in container) Destroy(child.gameObject);
    }

    public void CreateReusableInstance (AbstractSelectableIcon prefab)
    {
      if (pool == null) pool = new List<EncyclopediaIcon> ();
      // The prefab must carry an EncyclopediaIcon, or a null is added to the pool.
      EncyclopediaIcon newInstance = Instantiate(prefab, Vector3.zero, Quaternion.identity, container).GetComponent<EncyclopediaIcon>();
      newInstance.Displaying = false;
      pool.Add(newInstance);
    }

    public void SetupGrid (EncyclopediaCategory category)
    {
      // The grid's constraint count follows GridSize.x; the cell size and spacing come from the
      // category.
      grid.constraintCount = category.GridSize.x;
      grid.cellSize = category.IconSize;
      grid.spacing = category.IconSpacing;
    }

    public void SetupGrid (GridLayoutGroup gridToCopy)
    {
      grid.constraintCount = gridToCopy.constraintCount;
      grid.cellSize = gridToCopy.cellSize;
      grid.spacing = gridToCopy.spacing;
    }

    public EncyclopediaIcon GetNextAvailableInstance ()
    {
      // There is no bounds check, so requesting more icons than the pool holds throws; Awake sizes
      // every pool to the largest category page.
      EncyclopediaIcon myInstance = pool[NextPoolIndex];
      NextPoolIndex ++;
      return myInstance;
    }

    public void DeactivateUnusedInstances ()
    {
      // Call this after filling, so icons left over from a larger earlier page are hidden and
      // can't be selected.
      for (int i = NextPoolIndex; i < pool.Count; i++)
      {
        pool[i].Selectable = false;
        pool[i].Displaying = false;
      }
    }

    public void ReturnAllInstances ()
    {
      // Only resets the counter; icons keep showing until reused or hidden by
      // DeactivateUnusedInstances.
      NextPoolIndex = 0;
    }

  }

  [Header("Boss Zombie Filter")]
  [SerializeField] private ZombieTypeList allzombiesList;
  [SerializeField] private Rarity bossZombieRarity;
  /// <summary>
  /// Filled in Awake; while it is null, IsBossZombie returns false.
  /// </summary>
  private ZombieType[] bossZombieTypes;

  [Header("Legendary Filter")]
  [SerializeField] private WeaponTypeList allWeaponsList;
  [SerializeField] private Rarity legendaryRarity;
  [SerializeField] private Rarity customRarity;
  private WeaponInformation[] legendaryWeaponTypes;
  private WeaponInformation[] customWeaponTypes;

  [Header("Sub Pages")]
  [SerializeField] private GameObject subPageNavigationContainer;
  [SerializeField] private TextMeshProUGUI subPageText;
  [SerializeField] private GameObject nextButton;
  [SerializeField] private GameObject previousButton;
  /// <summary>
  /// Index into the category's items (plus the skin-code slot) of the first item on the left page;
  /// it moves in steps of two pages.
  /// </summary>
  private int pageStartingIndex;

  [Header("Locked Skins")]
  [SerializeField] private GameObject AddSkinCodePrefab;
  private AddSkinCodeButton skinCodeButtonInstance;

  [Header("Achievements")]
  [SerializeField] private AchievementUnlockMappingList achievementUnlockMappingList;

  void SaveEncyclopediaState ()
  {
    // DOTween schedules the save 0.1 seconds later instead of saving in the same call.
    DOVirtual.DelayedCall(0.1f, () => persistency.Save(saveGameManager.ES3File));
  }

  public override void GetInfoBubble()
  {
    InfoBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EncyclopediaInfoBubble>();
  }

  protected override void Awake ()
  {
    base.Awake();
    oldLeftPage.CleanUpOldInstances();
    oldRightPage.CleanUpOldInstances();
    leftPage.CleanUpOldInstances();
    rightPage.CleanUpOldInstances();
    // Each of the four pools gets as many icons as the largest category page; for example, grids
    // of 4x3 and 5x4 give 20 icons per pool.
    int maxPageItems = categories.Select(t => t.GridSize.x * t.GridSize.y).Max();
    for (int i = 0; i < maxPageItems; i++)
    {
      leftPage.CreateReusableInstance(itemPrefab);
      rightPage.CreateReusableInstance(itemPrefab);
      oldLeftPage.CreateReusableInstance(itemPrefab);
      oldRightPage.CreateReusableInstance(itemPrefab);
    }
    // Starts closed; this also clears selectedCategory and schedules a save.
    ClosePanel(true);

    // Boss, legendary and custom sets are cached once from the full lists by rarity, for the Is…
    // lookups at the end of the class.
    legendaryWeaponTypes = allWeaponsList.Objects<WeaponTypeSpecification>().Where(t => t.Rarity == legendaryRarity).Select(t => t.WeaponInformation).ToArray();
    customWeaponTypes = allWeaponsList.Objects<WeaponTypeSpecification>().Where(t => t.Rarity == customRarity).Select(t => t.WeaponInformation).ToArray();
    bossZombieTypes = allzombiesList.Objects<ZombieType>().Where(t => t.Rarity == bossZombieRarity).ToArray();
  }

  Coroutine cleanupRoutine;
  Coroutine populationRoutine;
  Tween firstItemSelectionTween;
  bool cleaningUp;
  public override void OpenPanel()
  {
    base.OpenPanel();
    // Because ClosePanel nulls selectedCategory, opening always shows the first category without a
    // turn animation.
    SelectCategory(categories[0]);
  }

  EncyclopediaCategory selectedCategory;

  public void SelectCategory(EncyclopediaCategory category)
  {
    if (category == null) return;
    // The turn direction comes from list positions; for example, going from category index 1 to
    // index 3 turns forward, and reselecting the current category plays no turn.
    if (selectedCategory != null)
    {
      int curIndex = categories.IndexOf(selectedCategory);
      int newIndex = categories.IndexOf(category);
      if (newIndex == curIndex)
      {
        nextTurnType = TurnType.None;
      }
      else
      {
        nextTurnType = newIndex > curIndex ? TurnType.Forward : TurnType.Backward;
      }
    }
    else
    {
      nextTurnType = TurnType.None;
    }

    selectedCategory = category;
    pageStartingIndex = 0;
    TitleField.text = Loca.Get(selectedCategory.CategoryName).ToUpper();
    // Counts entries whose stored state is above Unseen.
    var unlockedItems = selectedCategory.Contents.Count(t => persistency.GetUnlockedState(t) > EncyclopediaUnlockState.Unseen);
    // Fills the localized format with a fraction such as "7/20".
    unlockedAmountField.text = string.Format(Loca.Get("interface/x_unlocked"), unlockedItems + "/" + selectedCategory.Contents.Length);
    CleanUpAllChildren();
    PopulateWithItems();
  }

  bool hasANextPage ()
  {
    int itemsPerPage = selectedCategory.GridSize.x * selectedCategory.GridSize.y;
    int itemCount = 0;
    // Skin categories get one extra slot for the skin-code button; Contents[0] requires a
    // non-empty category.
    if (selectedCategory.Contents[0] is CharacterSkinDefinition) itemCount++; // accounting for the skin code input
    // For a 3x2 grid (6 per page) with 13 skins plus the code slot (14): at start 0, 14 > 12, so a
    // next page exists; at start 12, 14 > 24 is false.
    return selectedCategory.Contents.Length + itemCount > pageStartingIndex + itemsPerPage * 2;
  }

  bool hasAPreviousPage ()
  {
    return pageStartingIndex > 0;
  }

  public void NextSubPage ()
  {
    int itemsPerPage = selectedCategory.GridSize.x * selectedCategory.GridSize.y;
    if (hasANextPage())
    {
      nextTurnType = TurnType.Forward;
      // Advances past both visible pages at once.
      pageStartingIndex += itemsPerPage * 2;
      CleanUpAllChildren();
      PopulateWithItems();
    }
  }

  public void PreviousSubPage ()
  {
    int itemsPerPage = selectedCategory.GridSize.x * selectedCategory.GridSize.y;
    if (hasAPreviousPage())
    {
      nextTurnType = TurnType.Backward;
      pageStartingIndex -= itemsPerPage * 2;
      CleanUpAllChildren();
      PopulateWithItems();
    }
  }

  public override void PopulateWithItems ()
  {
    // Restarts population so only one fill runs at a time.
    if (populationRoutine != null) StopCoroutine(populationRoutine);
    populationRoutine = StartCoroutine(PopulationRoutine());
  }

  IEnumerator PopulationRoutine ()
  {
    // Waits a single frame while CleanupRoutine is still copying, so the live pools aren't reused
    // before they have been transferred.
    if (cleaningUp)
    {
      yield return null;
    }
    bool isSkinsCategory = selectedCategory.Contents[0] is CharacterSkinDefinition;
    if (nextTurnType == TurnType.Forward)
    {
      animator.SetTrigger(animIdTurn);
    }
    else if (nextTurnType == TurnType.Backward)
    {
      animator.SetTrigger(animIdTurnBack);
    }
    int itemsPerPage = selectedCategory.GridSize.x * selectedCategory.GridSize.y;
    leftPage.SetupGrid(selectedCategory);
    rightPage.SetupGrid(selectedCategory);
    var contents = selectedCategory.Contents;
    int itemCount = contents.Length;
    if (isSkinsCategory) itemCount ++;
    yield return null;
    EncyclopediaPageContent previousPage = null;
    // This is an end index, not a count; for example, with 14 items, start 12 and 6 per page,
    // min(14, 24) = 14 gives i = 12 and 13.
    int ItemsToDisplay = Mathf.Min(itemCount , pageStartingIndex + itemsPerPage * 2);

    for (int i = pageStartingIndex; i < ItemsToDisplay; i++)
    {
      // The first itemsPerPage items of the range go to the left page, and the rest go to the
      // right page.
      EncyclopediaPageContent currentPage = i < pageStartingIndex + itemsPerPage ? leftPage : rightPage;
      // Yields one frame when switching from the left page to the right page, spreading the work
      // over frames.
      if (previousPage != null && previousPage != currentPage) yield return null;
      previousPage = currentPage;
      // The final slot of a skins category is the skin-code button, reached only on the last
      // sub-page; it is instantiated fresh, not pooled, and CleanUpAllChildren destroys it.
      if (isSkinsCategory && i == itemCount-1)
      {
        skinCodeButtonInstance = Instantiate(AddSkinCodePrefab, Vector3.zero, Quaternion.identity, currentPage.container).GetComponent<AddSkinCodeButton>();
        skinCodeButtonInstance.Setup();
        spawnedItems.Add(skinCodeButtonInstance);
      }
      else
      {
        var entry = contents[i];
        // Vector2.zero stands for no forced icon size.
        Vector2 iconSizeOverride = selectedCategory.forceIconSize ? selectedCategory.IconSizeOverride : Vector2.zero;
        var newIcon = AddEntryToPage(entry, currentPage, iconSizeOverride);
        AchievementData achievement = entry as AchievementData;
        if (achievement != null)
        {
           // FirstOrDefault gives the default mapping when none matches, whose Object is null.
           ScriptableObject unlockable = achievementUnlockMappingList.Mappings.FirstOrDefault(t=> t.achievement == achievement).Object;
           if (unlockable != null) newIcon.SetUnlockable(unlockable);
        }
        // spawnedItems holds the left-page items followed by the right-page items, and
        // SetupUnityNavigation relies on that order.
        spawnedItems.Add(newIcon);
      }
    }

    yield return null;
    leftPage.DeactivateUnusedInstances ();
    rightPage.DeactivateUnusedInstances ();
    SetupUnityNavigation();
    // The sub-page controls appear only when the category spans more than one spread.
    subPageNavigationContainer.SetActive(hasANextPage() || hasAPreviousPage());
    nextButton.SetActive(hasANextPage());
    previousButton.SetActive(hasAPreviousPage());
    // With 6 per page, 14 items and start 12: index 12/12 + 1 = 2 and max ceil(14/12) = 2, shown
    // as "2/2".
    int subPageIndex = pageStartingIndex / (itemsPerPage * 2) + 1;
    int subPageMax = Mathf.CeilToInt((float) itemCount /(float) (itemsPerPage*2));
    subPageText.text = string.Format(Loca.Get("interface/page_x"), subPageIndex + "/" + subPageMax);
    // The delayed highlight is kept in a field so cleanup and close can kill it before it fires.
    firstItemSelectionTween = DOVirtual.DelayedCall(0.1f, () =>DefferedTryHighlightItem(0));
  }

  /// <summary>
  /// Takes the page's next pooled icon, so it throws once that page's pool is exhausted.
  /// </summary>
  public EncyclopediaIcon AddEntryToPage (IEncyclopediaEntry entry, EncyclopediaPageContent page, Vector2 iconSizeOverride)
  {
    var icon = page.GetNextAvailableInstance();
    icon.Displaying = true;
    icon.Selectable = true;
    icon.SetEntry(entry, iconSizeOverride);
    return icon;
  }

  /// <summary>
  /// Builds explicit navigation over spawnedItems treated as two w-by-h grids placed side by side.
  /// Up and down step by w, and left and right step by one within a row. Stepping right from the
  /// last column jumps to the same row on the right page, and stepping left from the first column
  /// jumps back. For example, with w=3 and h=2, item 2 goes right to 2+6-2 = 6, and item 6 goes
  /// left to 6-6+2 = 2.
  /// </summary>
  protected override void SetupUnityNavigation()
  {
    for (int i = 0; i < spawnedItems.Count; i++)
    {
      int curWidth = selectedCategory.GridSize.x;
      int curHeight = selectedCategory.GridSize.y;

      var navi = new Navigation
      {
        mode = Navigation.Mode.Explicit
      };
      if (i >= curWidth)
      {
        navi.selectOnUp = spawnedItems[i - curWidth].MyButton;
      }
      if ((i < spawnedItems.Count - curWidth))
      {
        navi.selectOnDown = spawnedItems[i + curWidth].MyButton;
      }
      int modI = i % curWidth;
      if (modI < curWidth - 1)
      {
        if (i < spawnedItems.Count - 1)
          navi.selectOnRight = spawnedItems[i + 1].MyButton;
      }
      else
      {
        int index = i + curWidth * curHeight - (curWidth - 1);
        // The jump is set only when the right page has an item at that index.
        if (spawnedItems.Count >= index + 1) navi.selectOnRight = spawnedItems[index].MyButton;
      }
      if (modI > 0)
      {
        navi.selectOnLeft = spawnedItems[i - 1].MyButton;
      }
      else
      {
        int index = i - curWidth * curHeight + (curWidth - 1);
        // A negative index means the item is already on the left page's first column, so it gets
        // no left link.
        if (index >= 0) navi.selectOnLeft = spawnedItems[index].MyButton;
      }
      spawnedItems[i].MyButton.navigation = navi;
    }
  }

  /// <summary>
  /// Assumes highlightedItem is an EncyclopediaIcon and that InfoBubble is the
  /// EncyclopediaInfoBubble set by GetInfoBubble; it passes the icon's anchor, entry and unlockable
  /// to the bubble.
  /// </summary>
  public override void DisplayBubbleForHighlightedItem()
  {
    // getting the icon
    EncyclopediaIcon highlightedIcon = highlightedItem as EncyclopediaIcon;
    EncyclopediaInfoBubble bubble = InfoBubble as EncyclopediaInfoBubble;
    bubble.SetTarget(highlightedIcon.bubbleAnchorPoint.position);
    bubble.CacheEncyclopediaEntry(highlightedIcon.MyEntry);
    bubble.SetCachedUnlockable(highlightedIcon.Unlockable);
  }

  /// <summary>
  /// Handles back-logic
  /// </summary>
  public override void HandleCancelButton()
  {
    ClosePanel();
  }

  /// <summary>
  /// The first steps (killing the tween, stopping population, clearing selection, hiding the
  /// bubble, destroying the skin-code button) run on every call. The page transfer starts only when
  /// no cleanup is already running; otherwise the running CleanupRoutine is left to finish.
  /// </summary>
  public override void CleanUpAllChildren(List<GameObject> excluding = null)
  {
    firstItemSelectionTween?.Kill();
    if (populationRoutine != null) StopCoroutine(populationRoutine);
    if (highlightedItem != null) EventSystem.current.SetSelectedGameObject(null);
    highlightedItem = null;
    InfoBubble.Hide();
    if (skinCodeButtonInstance != null) Destroy(skinCodeButtonInstance.gameObject);
    if (cleaningUp) return;

    spawnedItems.Clear();

    cleanupRoutine = StartCoroutine(CleanupRoutine());
    // StartCoroutine runs CleanupRoutine up to its first yield, so the left page has already been
    // transferred when this flag is set.
    cleaningUp = true;
  }

  /// <summary>
  /// Transfers the left page, then the right page a frame later; cleaningUp clears one frame after
  /// that.
  /// </summary>
  IEnumerator CleanupRoutine ()
  {
    TransferPageContent(leftPage, oldLeftPage);
    yield return null;
    TransferPageContent(rightPage, oldRightPage);
    yield return null;
    cleaningUp = false;
  }

  /// <summary>
  /// Rebuilds toPage with the entries and forced sizes of fromPage's in-use icons, then frees
  /// fromPage's pool; fromPage's icons stay visible until they are repopulated or deactivated.
  /// </summary>
  void TransferPageContent (EncyclopediaPageContent fromPage, EncyclopediaPageContent toPage)
  {
    toPage.ReturnAllInstances ();
    toPage.SetupGrid (fromPage.grid);
    for (int i = 0; i < fromPage.NextPoolIndex; i++)
    {
      var entry = fromPage.pool[i].MyEntry;
      var size = fromPage.pool[i].ForcedSize;
      AddEntryToPage (entry, toPage, size);
    }
    toPage.DeactivateUnusedInstances ();
    fromPage.ReturnAllInstances();
  }

  public override void ClosePanel(bool instant = false)
  {
    base.ClosePanel(instant);
    SetPanelExpanded(false, instant);
    // Clearing selectedCategory makes the next SelectCategory play no turn, and clearing
    // cleaningUp stops an aborted cleanup from delaying the next population.
    selectedCategory = null;
    firstItemSelectionTween?.Kill();
    if (populationRoutine != null) StopCoroutine(populationRoutine);
    if (cleanupRoutine != null) StopCoroutine(cleanupRoutine);
    cleaningUp = false;
    SaveEncyclopediaState();
  }

  public override void SelectItem(AbstractSelectableIcon item)
  {
    // The item argument is not used; the bubble follows highlightedItem.
    DisplayBubbleForHighlightedItem();
  }

  /// <summary>
  /// This and the two checks below return false before Awake has cached the sets, or when the entry
  /// is of another type; otherwise they test membership in the cached array.
  /// </summary>
  public bool IsBossZombie (IEncyclopediaEntry entry)
  {
    if (bossZombieTypes == null) return false;
    ZombieType zombieType = entry as ZombieType;
    if (zombieType == null) return false;
    return bossZombieTypes.Contains(zombieType);
  }

  public bool IsLegendaryweapon (IEncyclopediaEntry entry)
  {
    if (legendaryWeaponTypes == null) return false;
    WeaponInformation typeSpecification = entry as WeaponInformation;
    if (typeSpecification == null) return false;
    return legendaryWeaponTypes.Contains(typeSpecification);
  }

  public bool IsCustomweapon (IEncyclopediaEntry entry)
  {
    if (customWeaponTypes == null) return false;
    WeaponInformation typeSpecification = entry as WeaponInformation;
    if (typeSpecification == null) return false;
    return customWeaponTypes.Contains(typeSpecification);
  }
}
