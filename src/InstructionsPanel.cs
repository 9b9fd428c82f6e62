/*
 * Pages through instruction objects one at a time. Each move hides every page, shifts pageIndex,
 * then shows the page at that index, enabling previous only above index 0 and next only below the
 * last; with three pages, index 2 disables next.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class InstructionsPanel : MonoBehaviour
{
    [SerializeField]
    private Button nextButton;
    [SerializeField]
    private Button previousButton;
    [SerializeField]
    private GameObject[] pages;

    private int pageIndex = 0;

    void Start()
    {
        ResetPages();
        UpdateButtons();
    }

    public void ResetPages()
    {
        foreach (GameObject page in pages)
        {
            page.SetActive(false);
        }
    }

    public void NextPage()
    {
        ResetPages();
        pageIndex++;
        UpdateButtons();
    }

    public void PrevoiusPage()
    {
        ResetPages();
        pageIndex--;
        UpdateButtons();
    }

    private void UpdateButtons()
    {
        previousButton.interactable = pageIndex > 0;
        nextButton.interactable = pageIndex < pages.Length - 1;
        pages[pageIndex].SetActive(true);
    }
}
