using UnityEngine;

/// <summary>
/// The banner over a building that shows it can be searched, or the help banner when a survivor
/// waits inside; it goes away once the house is searched for good.
/// </summary>
public class LootableHouseFeedback : MonoBehaviour
{
    [SerializeField] private GameObject lootBanner;
    [SerializeField] private GameObject helpBanner;

    private LootableHouse house;
    private bool useHelpBanner;
    private bool displayingBanner = true;
    private bool houseLooted;

    public LootableHouse House => house;

    public bool UseHelpBanner
    {
        get => useHelpBanner;
        set
        {
            useHelpBanner = value;
            refresh();
        }
    }

    public bool DisplayingBanner
    {
        get => displayingBanner;
        set
        {
            displayingBanner = value;
            refresh();
        }
    }

    public bool IsShowingBanner => displayingBanner && house != null && !houseLooted;

    public void AssignHouse(LootableHouse newHouse)
    {
        if (house != null)
        {
            house.Looted -= OnLooted;
        }

        house = newHouse;
        houseLooted = false;
        if (house != null)
        {
            house.Looted += OnLooted;
        }

        refresh();
    }

    private void OnLooted(ProgressLootable lootable)
    {
        // A repeatable house stays open for another search.
        if (lootable.Repeatable)
        {
            return;
        }

        houseLooted = true;
        useHelpBanner = false;
        refresh();
    }

    private void refresh()
    {
        bool show = IsShowingBanner;
        if (lootBanner != null)
        {
            lootBanner.SetActive(show && !useHelpBanner);
        }

        if (helpBanner != null)
        {
            helpBanner.SetActive(show && useHelpBanner);
        }
    }

    private void OnDestroy()
    {
        if (house != null)
        {
            house.Looted -= OnLooted;
        }
    }
}
