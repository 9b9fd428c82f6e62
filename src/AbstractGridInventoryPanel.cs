/*
 * Paged grid inventory. A subclass splits the items into pages through GeneratePagesData, and
 * DisplayCurrentPage rebuilds the children for pageIndex, updates the page counter and opens the
 * panel. While the panel is expanded, Update reads the page-left and page-right buttons and wraps
 * around the page list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public abstract class AbstractGridInventoryPanel : AbstractInventoryPanel
{
    [SerializeField]
    protected int collums;

    [SerializeField]
    protected int maxRows;
    [SerializeField]
    protected GameObject navigationButtons;

    [SerializeField]
    protected TextMeshProUGUI pageNumberDisplay;

    protected int pageIndex = 0;
    protected List<List<IEquipable>> pages = new List<List<IEquipable>>();


    protected readonly int cancelButtonString = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UICancel);
    protected readonly int nextPageButtonString = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.PageRight);
    protected readonly int previousPageString = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.PageLeft);

    protected abstract void GeneratePagesData(IEquipable[] items);

    public void DisplayCurrentPage()
    {
        CleanUpAllChildren();
        PopulateWithItems();

        // Shown one-based, so pageIndex 0 of 3 pages reads 1/3.
        pageNumberDisplay.text = $"{pageIndex + 1}/{pages.Count}";
        OpenPanel();
    }

    protected override void SetupUnityNavigation()
    {
        SetupGridNavigation(collums);
    }

    public void NextPage()
    {
        // With one page or none, paging does nothing and the panel is not redrawn.
        if (pages.Count > 1)
        {
            pageIndex++;
            // Mathf.Repeat wraps the index: with 3 pages, 2 becomes 3 and then 0; in PreviousPage,
            // 0 becomes -1 and then 2.
            pageIndex = Mathf.RoundToInt(Mathf.Repeat(pageIndex, pages.Count));
            DisplayCurrentPage();
        }
    }

    public void PreviousPage()
    {
        if (pages.Count > 1)
        {
            pageIndex--;
            pageIndex = Mathf.RoundToInt(Mathf.Repeat(pageIndex, pages.Count));
            DisplayCurrentPage();
        }
    }

    protected virtual void Update()
    {
        if (IsExpanded)
        {
            if (inputInformation.GetButtonDown(nextPageButtonString))
            {
                NextPage();
            }

            if (inputInformation.GetButtonDown(previousPageString))
            {
                PreviousPage();
            }
        }
    }

}
