/*
 * Info bubble that shows one cached tutorial page. SetCachedTutorial stores the page and its
 * position among the pages. ApplyCachedInformation later hides all slots, then fills the title,
 * one text slot per segment with an optional gif, and a page counter.
 */
using System;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class TutorialInfoBubble : AbstractInfoBubble
{
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI[] bodyTexts;
    [SerializeField]
    private GifPlayer[] gifPlayers;
    [SerializeField]
    private TextMeshProUGUI PageNumberField;

    private TutorialPage cachedTutorial;
    private int cachedCurrentPageNum;
    private int cachedMaxPagesNum;

    public void SetCachedTutorial(TutorialPage tutorial, int currentPageNum, int maxPagesNum)
    {
        cachedTutorial = tutorial;
        cachedCurrentPageNum = currentPageNum;
        cachedMaxPagesNum = maxPagesNum;
    }

    public override void ApplyCachedInformation()
    {
        HideAllContent();

        DynamicBubble bubble = GetComponentInChildren<DynamicBubble>();
        if (bubble != null)
        {
            // Set before the null check, so the bubble is asked to reposition even when no page is
            // cached.
            bubble.ForcePositionUpdate = true;
        }

        if (cachedTutorial == null)
        {
            return;
        }

        title.text = Loca.Get(cachedTutorial.TutorialTitle).ToUpper();

        // Segments map to slots by index, so a page needs no more segments than bodyTexts entries,
        // and no gif at an index past gifPlayers.
        for (var i = 0; i < cachedTutorial.Content.Length; i++)
        {
            var tutorialData = cachedTutorial.Content[i];

            bodyTexts[i].gameObject.SetActive(true);
            bodyTexts[i].text = Loca.Get(tutorialData.tutorialText).ToUpper();

            if (tutorialData.tutorialGif != null)
            {
                gifPlayers[i].gameObject.SetActive(true);
                gifPlayers[i].SetGif(tutorialData.tutorialGif);
            }
        }

        // The counter appears only for multi-page tutorials; page 2 of 3 shows as "2/3".
        PageNumberField.gameObject.SetActive(cachedMaxPagesNum > 1);
        PageNumberField.text = String.Format("{0}/{1}", cachedCurrentPageNum, cachedMaxPagesNum);
    }

    private void HideAllContent()
    {
        foreach (TextMeshProUGUI entry in bodyTexts)
        {
            entry.gameObject.SetActive(false);
        }

        foreach (GifPlayer player in gifPlayers)
        {
            player.gameObject.SetActive(false);
        }
    }
}
