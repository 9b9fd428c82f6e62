/*
 * Index entry that shows a tutorial's title and every segment of that page and of each page
 * reached through followingTutorial, in order. Each segment gets its own text slot with an
 * optional gif. The selection overrides are left empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialIndexBubble : AbstractSelectableIcon
{
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI[] bodyTexts;
    [SerializeField]
    private GifPlayer[] gifPlayers;

    public void ApplyTutorial(TutorialPage tutorialPage)
    {
        title.text = Loca.Get(tutorialPage.TutorialTitle).ToUpper();
        TutorialPage currentTutorial = tutorialPage;
        var applyTutorialSegments = new System.Collections.Generic.List<TutorialSegment>();
        // Chains pages into one list. For a page of two segments followed by one of three, slots 0
        // to 4 are filled, so bodyTexts and gifPlayers need at least that many entries.
        while (currentTutorial != null)
        {
            applyTutorialSegments.AddRange(currentTutorial.Content);
            currentTutorial = currentTutorial.followingTutorial;
        }

        for (var i = 0; i < applyTutorialSegments.Count; i++)
        {
            var tutorialData = applyTutorialSegments[i];

            bodyTexts[i].gameObject.SetActive(true);
            bodyTexts[i].text = Loca.Get(tutorialData.tutorialText).ToUpper();
            if (tutorialData.tutorialGif != null)
            {
                gifPlayers[i].gameObject.SetActive(true);
                gifPlayers[i].SetGif(tutorialData.tutorialGif);
            }
        }
    }

    public override void Deselect()
    {
    }

    public override void Highlight()
    {
    }

    public override void Select()
    {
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
