/*
 * Splits items into pages of MaxItemsPerPage and shows only the current page's items. It builds
 * one page-number marker per page and highlights the current one. Paging up past the last page
 * returns to the first, and paging down below the first goes to the last.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageSystem : MonoBehaviour
{

    public int MaxItemsPerPage { get => maxItemsPerPage; set => maxItemsPerPage = value; }

    [SerializeField] private GameObject[] contentItems;
    [SerializeField] private int maxItemsPerPage;

    [SerializeField] private Transform numberPanel;
    [SerializeField] private GameObject numberRepresentationPrefab;
    /// <summary>
    /// Rounds up: 7 items at 3 per page gives 3 pages.
    /// </summary>
    private int numOfPages { get => Mathf.CeilToInt((float)contentItems.Length / (float)MaxItemsPerPage); }
    private readonly List<Pagenumber> pageNumbers = new List<Pagenumber>();

    public int Page { get; set; }

    public void setupItems(GameObject[] items) {
        contentItems = items;

        for (int i = 1; i <= numOfPages; i++) {
            var numRep = Instantiate(numberRepresentationPrefab, numberPanel).GetComponent<Pagenumber>();
            numRep.setup(i);
            pageNumbers.Add(numRep);
        }

        Page = 1;
        changeContent();
    }

    public void pageDown() {
        Page--;
        if (Page < 1) {
            Page = numOfPages;
        }
        changeContent();
    }

    private void changeContent() {
        foreach (var item in pageNumbers) {
            item.deactivate();
        }
        // Skips highlighting when Page exceeds the number of markers.
        if (Page <= pageNumbers.Count) {
            pageNumbers[Page - 1].activate();
        }

        foreach (var item in contentItems) {
            item.SetActive(false);
        }
        // Walks the page's slice backward: page 3 with 3 per page covers indices 8 down to 6, and
        // indices past the end, such as 8 with 7 items, are skipped.
        for (int i = Page * MaxItemsPerPage - 1; i >= Page * MaxItemsPerPage - MaxItemsPerPage; i--) {
            if (contentItems.Length > i) {
                contentItems[i].SetActive(true);
            }
        }
    }

    public void pageUp() {
        Page++;
        if (Page > numOfPages) {
            Page = 1;
        }
        changeContent();
    }
}
